/// <summary>
/// Empty base type for payloads passed to window opens.
/// </summary>
public class WindowBiz
{ 

}

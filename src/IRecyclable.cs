/// <summary>
/// Declares a single OnRecycle callback for implementers to handle being recycled.
/// </summary>
public interface IRecyclable
{
    void OnRecycle();
}

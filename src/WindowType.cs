/// <summary>
/// Window kinds Normal, PopUp and Model, valued zero, one and two.
/// </summary>
public enum WindowType
{
    Normal,
    PopUp,
    Model
}

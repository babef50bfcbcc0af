/// <summary>
/// Declares the same OnRecycle signature as IRecyclable, but as a separate interface.
/// </summary>
public interface Iretrievable
{
    void OnRecycle();
}

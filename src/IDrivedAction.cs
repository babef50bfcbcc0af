/// <summary>
/// Contract for an action stepped by Drive with elapsed seconds and polled through IsPending.
/// </summary>
public interface IDrivedAction
{
    bool IsPending();
    void Drive(float elapseSec);
}

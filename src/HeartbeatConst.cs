/// <summary>
/// Shared heartbeat timing constant for tactics, as a float.
/// </summary>
public class HeartbeatConst
{
    public const float HEARTBEAT_TACTICS = 0.3f;//战术心跳
}

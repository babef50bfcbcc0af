/// <summary>
/// Lists heartbeat kinds; Tactics is the only member, with value zero.
/// </summary>
public enum HeartbeatType
{
    Tactics
}

/// <summary>
/// Three movement states; Null, value zero, is an unset field's default.
/// </summary>
public enum MoveState
{
    Null,
    UnReach,
    Reached
}

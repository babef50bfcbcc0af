/// <summary>
/// Status kinds; UnBeatable is the only member, with value zero.
/// </summary>
public enum StatusType
{
    UnBeatable
}

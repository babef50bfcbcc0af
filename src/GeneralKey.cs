/// <summary>
/// Names thirteen keys with explicit values one through thirteen, so the enum's default zero
/// matches none of them.
/// </summary>
public enum GeneralKey
{
    CoeBlood = 1 ,
    CoeEnergy = 2,
    CodeTacticsTime = 3,
    CodeMoveTime = 4,
    CodeReliveWndCountDownTime = 5,
    CodePlayerUnBeatableTime = 6,
    CodeActorWeak = 7,
    CodeActorNormal = 8,
    CodeActorMedium = 9,
    CodeActorStrong = 10,
    CodeSpeedUpCost = 11,
    CodeSpeedUpTime = 12,
    CodeOtherUnBatableTime = 13,
}

// The activities by their index (M_GameData.GetActivityIndex / GetActivityEnergyIndex).
public enum ActivityName
{
    Ice = 0,
    Pearl = 1,
    RichMan = 2,
    Challenge = 3,
}

/// <summary>
/// Energy activities by index; None (0) comes first.
/// </summary>
public enum ActivityEnergyName
{
    None = 0,
    OneWin = 1,
    TotalWin = 2,
}

/// <summary>
/// Status of a daily event day: won (claimed or not), lost, active or inactive.
/// </summary>
public enum DayStatus
{
    unclaimedWin,
    claimedWin,
    lost,
    active,
    inactive
}

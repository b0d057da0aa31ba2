/// <summary>
/// RandomLevel aliases Normal (both 0), so the enum has only two distinct values; BotEvent is 1.
/// </summary>
public enum GameMode
{
    Normal,
    RandomLevel = Normal,
    BotEvent
}

public enum GameMode
{
    Normal,
    BotEvent
}

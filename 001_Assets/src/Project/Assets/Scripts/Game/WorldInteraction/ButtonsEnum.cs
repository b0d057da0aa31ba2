/// <summary>
/// On-screen control buttons that MobileInputManager tracks as held.
/// </summary>
public enum ButtonsEnum
{
    Left,
    Right,
    Jump,
    Tackle,
    Sprint,
    Ability
}

/// <summary>
/// Ability kinds, sent as one byte; None means no ability.
/// </summary>
public enum AbilityType : byte
{
    None,
    Rocket,
    Bomb,
    BlinkOrb,
    Tornado,
    Hook,
    Shield,
    Teleport,
    Lighting
}

/*
 * Declares plain data types used across gameplay code. Banner position and size enums carry
 * explicit numbers. Serializable structs hold tuning values for the lightning, rocket, shield and
 * tornado abilities, plus opponent and reward data for a special event. Further enums name swipe
 * directions and obstacle, push, server and stun-condition kinds. None of these types has methods.
 */
using UnityEngine;

public enum IronSourceBannerPosition
{
    /// <summary>
    /// Numbering starts at 1, so a default-initialised value (0) matches no named position; BANNER
    /// below follows the same scheme.
    /// </summary>
    TOP = 1,

    BOTTOM = 2
}

public enum IronSourceBannerSize
{
    BANNER = 1,

    LARGE_BANNER = 2,

    RECTANGLE_BANNER = 3,
}

/// <summary>
/// Serializable lets Unity store and edit these public fields on components; the same applies to
/// each config struct below.
/// </summary>
[System.Serializable]
public struct LauncherInfo
{
    public byte skinId;
    public AbilityLauncher launcher;
}

[System.Serializable]
public struct LightningConfig
{
    public float timer;
    public float speed;
    public float attackDelay;
    public int lightningBotRefreshTimeout;
}

public enum ObstacleTypeEnum
{
    Crate,
    FloatingPlatform,
    GunObstacle
}

public enum PushTypeEnum
{
    None,
    Shop,
    SpecialEvent
}

[System.Serializable]
public struct RocketConfig
{
    public float speed;
    public float timer;
    public float fireRate;
    public int ammo;
    public float explosionForce;
}

public enum ServerType
{
    Dev,
    Prod
}

[System.Serializable]
public struct ShieldConfig
{
    public int manaCost;
    public float timer;
    public float fireRate;
}

[System.Serializable]
public struct SpecialEventData
{
    public int opponentAvatarId;
    public string opponentAvatarSKU;
    public int lifeBoosterReward;
    public int shieldBoosterReward;
    public int energyReward;
    public int coinsReward;
    public string skinReward;
    public string mapName;
}

public enum StunConditionType
{
    Sprint,
    Run,
    Jump,
    Tackle
}

public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right
}

[System.Serializable]
public struct TornadoConfig
{
    public float timer;
    public float fireRate;
    public float force;
    public float speed;
}

public enum TutorialSwipe
{
    None,
    Up,
    Down,
    Left,
    Right
}

/*
 * Default tuning for each ability, one config field per kind, set by struct initializers that
 * Inspector values replace. HookConfig and TeleportConfig are declared below.
 */
using UnityEngine;

public class AbilitySettings : MonoBehaviour
{
    /// <summary>
    /// Rocket, bomb and blink orb share RocketConfig and differ only in numbers. The bomb is the
    /// slowest (10), has the fewest ammo (2) and the strongest explosion (20).
    /// </summary>
    public RocketConfig rocket = new RocketConfig { speed = 25, timer = 2, fireRate = 0.5f, ammo = 3, explosionForce = 15 };
    public RocketConfig bomb = new RocketConfig { speed = 10, timer = 3, fireRate = 1, ammo = 2, explosionForce = 20 };
    public RocketConfig blinkOrb = new RocketConfig { speed = 15, timer = 2, fireRate = 0.5f, ammo = 3, explosionForce = 10 };
    public TornadoConfig tornado = new TornadoConfig { timer = 4, fireRate = 1, force = 20, speed = 8 };
    public HookConfig hook = new HookConfig { hookSpeed = 15, movementSpeed = 40, shootDistance = 15, stopDistance = 0.25f, timer = 5, fireRate = 1 };
    public ShieldConfig shield = new ShieldConfig { manaCost = 1, timer = 5, fireRate = 1 };
    public TeleportConfig teleport = new TeleportConfig { XOffset = 2, YOffset = 1 };
    public LightningConfig lightning = new LightningConfig { timer = 1, speed = 20, attackDelay = 0.5f, lightningBotRefreshTimeout = 10 };
}

/// <summary>
/// Serializable, so Unity shows and saves this struct as a field in the Inspector.
/// </summary>
[System.Serializable]
public struct HookConfig
{
    public float hookSpeed;
    public float movementSpeed;
    public float shootDistance;
    public float stopDistance;
    public float timer;
    public float fireRate;
}

[System.Serializable]
public struct TeleportConfig
{
    public float XOffset;
    public float YOffset;
}

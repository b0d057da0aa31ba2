/*
 * Holds a character's tunable gameplay numbers, grouped by Inspector headers: start boost, lives
 * and mana, movement, explosion knockout, inertia, slopes and walls, and sprint.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSettings : MonoBehaviour
{
    //Upper bounds of the start boost charge for each zone.
    public enum StartBoostZones
    {
        /// <summary>
        /// Read as upper bounds, a charge of 45 falls in Green: above Yellow's 30 and at most
        /// Green's 60.
        /// </summary>
        None = 0,
        Yellow = 30,
        Green = 60,
        Red = 90,
        Black = 100
    }

    /// <summary>
    /// These initializers are only defaults. Unity serializes public fields, so values saved on the
    /// component in a scene or prefab replace them.
    /// </summary>
    public List<Sprite> avatarsList = new List<Sprite>();
    public bool isAI;

    [Header("Start boost")]
    public float overchargeIncreaseTime = 0.1f;
    public float increaseOverchargePerTime = 5f;
    public float boostSpeed = 6f;
    public float boostTimeInSeconds = 1.5f;

    [Header("Lifes and mana")]
    public int lifeCount = 3;
    public int ManaCharges = 0;

    [Header("Movement")]
    public float speed = 8f;
    public float jumpForce = 12f;
    public float secondJumpForce = 10f;
    public float tackleJumpForce = 14f;
    public float gravity = 30f;
    public float flipSpeed = 8f;

    [Header("Explosion")]
    public float knockedOutTimeInSeconds = 1f;
    public float delayBeforeRun = 0.3f;
    public float explosionFadeSpeed = 0.5f;

    [Header("Inertia")]
    public float inertiaIncreaseSpeed = 0.5f;
    public float inertiaDecreaseSpeed = 2f;
    public float inertiaLimit = 3f;

    [Header("Slopes and walls")]
    public float slopeSpeedAccelerationPerFrame = 0.05f;
    public float slopeSpeedAccelerationLimit = 2f;
    public float slidingDownAccelerationPerFrame = 0.1f;
    public float tackleSlidingDownAccelerationPerFrame = 0.5f;
    public float grabbingTheWallTime = 0.5f;
    public float tacklingTimeInSeconds = 0.8f;

    [Header("Sprint")]
    public float longPressTime = 0.5f;
    public float stamina = 100f;
    public float minStaminaToStartSprint = 20f;
    public float sprintStaminaCost = 30f;
    public float sprintAcceleration = 0.5f;
    public float sprintSpeedLimit = 6f;
    public float restoreStaminaPerSecond = 10f;
    public bool sprintInJump;
}

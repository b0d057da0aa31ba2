/*
 * Serializable set of clip arrays for a character's sounds, filled in the inspector. Each property
 * picks one clip of its array at random on every read, so two reads can give different or equal
 * clips.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSounds
{
    /// <summary>
    /// Private but serialized: the inspector fills these arrays, and outside code reaches them
    /// through the properties below.
    /// </summary>
    [SerializeField]
    private AudioClip[] runLoop;

    [SerializeField]
    private AudioClip[] superRunLoop;

    [SerializeField]
    private AudioClip[] jump;

    [SerializeField]
    private AudioClip[] footballTackleLoop;

    [SerializeField]
    private AudioClip[] doubleJump;

    [SerializeField]
    private AudioClip[] landing;

    [SerializeField]
    private AudioClip[] slidingLoop;

    [SerializeField]
    private AudioClip[] damage;

    [SerializeField]
    private AudioClip[] death;

    [SerializeField]
    private AudioClip[] wallRichochet;

    [SerializeField]
    private AudioClip[] wallLanding;

    [SerializeField]
    private AudioClip[] airRunLoop;

    public AudioClip runSound
    {
        get
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length
            // - 1; three clips give 0, 1 or 2. An empty array gives Range(0, 0), which returns 0,
            // and indexing then throws.
            return runLoop[Random.Range(0, runLoop.Length)];
        }
    }
    public AudioClip superRunSound
    {
        get
        {
            return superRunLoop[Random.Range(0, superRunLoop.Length)];
        }
    }
    public AudioClip jumpSound
    {
        get
        {
            return jump[Random.Range(0, jump.Length)];
        }
    }
    public AudioClip footballTackleSound
    {
        get
        {
            return footballTackleLoop[Random.Range(0, footballTackleLoop.Length)];
        }
    }
    public AudioClip doubleJumpSound
    {
        get
        {
            return doubleJump[Random.Range(0, doubleJump.Length)];
        }
    }
    public AudioClip landingSound
    {
        get
        {
            return landing[Random.Range(0, landing.Length)];
        }
    }
    public AudioClip slidingLoopSound
    {
        get
        {
            return slidingLoop[Random.Range(0, slidingLoop.Length)];
        }
    }
    public AudioClip damageSound
    {
        get
        {
            return damage[Random.Range(0, damage.Length)];
        }
    }
    public AudioClip deathSound
    {
        get
        {
            return death[Random.Range(0, death.Length)];
        }
    }
    public AudioClip wallRichochetSound
    {
        get
        {
            return wallRichochet[Random.Range(0, wallRichochet.Length)];
        }
    }

    public AudioClip wallLandingSound
    {
        get
        {
            return wallLanding[Random.Range(0, wallLanding.Length)];
        }
    }

    /// <summary>
    /// Like every property here, this makes a fresh random pick on each read, so a caller that
    /// needs the same clip twice must keep the reference.
    /// </summary>
    public AudioClip airRunLoopSound
    {
        get
        {
            return airRunLoop[Random.Range(0, airRunLoop.Length)];
        }
    }

}

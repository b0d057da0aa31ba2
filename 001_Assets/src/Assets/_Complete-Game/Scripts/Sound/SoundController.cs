/*
 * Plays one sound asset on its own AudioSource. Start waits for the SoundManager singleton,
 * subscribes to its music or SFX mute events by soundType, sets 3D linear rolloff and, if
 * playOnAwake, calls Play. Play fetches a clip from SoundManager by assetName and starts it after
 * delay. Stop either mutes at once or lets FixedUpdate fade the volume toward zero, with
 * soundState linking the two.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Key looked up in SoundManager.TryGetAudioClip. none yields no clip, so Play starts nothing.
    /// </summary>
    [SerializeField] AssetName assetName;
    public SoundType soundType;
    public PlaybackType playbackType;
    SoundState soundState = SoundState.None;

    public float delay;
    public float fadeTime;
    [SerializeField] float distance = 50;
    public bool playOnAwake = true;
    /// <summary>
    /// Inspector volume captured in Start and restored on every Play, so a fade can be undone.
    /// </summary>
    float startVolume = 1;

    AudioSource audioSource;
    float fadeVelocity;

    public enum AssetName
    {
        none,
        runLoop,
        superRunLoop,
        jump,
        footballTackleLoop,
        doubleJump,
        landing,
        slidingLoop,
        activationShield,
        shieldLoop,
        damage,
        takeShield,
        takeLife,
        takeMana,
        rocketShot,
        rocketLoop,
        rocketExplosion,
        activationTornado,
        tornadoLoop,
        neutralGunShot,
        neutralGunExplosion,
        jumper,
        boxBroken,
        death,
        tornadoHit,
        bombStart,
        bombLoop,
        bombHit,
        bombRichochet,
        hookHit,
        hookLoop,
        hookHitChar,
        hookStart,
        onGameStart,
        onGameEnd,
        wallRichochet,
        wallLanding,
        airRunLoop,
        clickButton,
        playButtonClick,
        lightningClick,
        lightningStorm,
        lightningHitChar
    }

    enum SoundState
    {
        None,
        Playing,
        Stoped,
        Fade
    }

    public enum PlaybackType
    {
        Once,
        Loop
    }

    public enum SoundType
    {
        SFX,
        Music
    }

    IEnumerator Start()
    {
        // Polls once per frame until the singleton exists. Until this loop ends, audioSource is
        // null and Play returns without effect.
        while (Singleton<SoundManager>.Instance == null)
        {
            yield return null;
        }
        if (soundType == SoundType.Music)
        {
            Singleton<SoundManager>.Instance.OnEnableMusic += OnSoundEnable;
            Singleton<SoundManager>.Instance.OnDisableMusic += OnSoundDisable;
        }
        else
        {
            Singleton<SoundManager>.Instance.OnEnableSFX += OnSoundEnable;
            Singleton<SoundManager>.Instance.OnDisableSFX += OnSoundDisable;
        }
        audioSource = GetComponent<AudioSource>();
        // The initial mute mirrors the saved setting, since the manager's events fire only on its
        // Awake and on scene loads.
        if (soundType == SoundType.SFX)
        {
            audioSource.mute = !PlayerInfoKeeper.sound;
        }
        else
        {
            audioSource.mute = !PlayerInfoKeeper.music;
        }
        audioSource.loop = playbackType == PlaybackType.Loop;
        audioSource.playOnAwake = false;
        // Full volume within 1 unit, falling linearly to silence at distance (50 by default).
        audioSource.minDistance = 1;
        audioSource.maxDistance = distance;
        audioSource.spatialBlend = 1;
        audioSource.rolloffMode = AudioRolloffMode.Linear;

        startVolume = audioSource.volume;

        if (playOnAwake)
        {
            Play();
        }
    }

    void OnSoundEnable()
    {
        audioSource.mute = false;
    }

    void OnSoundDisable()
    {
        audioSource.mute = true;
    }

    /// <summary>
    /// Unsubscribes from the same pair of events chosen in Start. This is skipped when the manager
    /// is already gone.
    /// </summary>
    void OnDestroy()
    {
        if (Singleton<SoundManager>.Instance == null)
        {
            return;
        }
        if (soundType == SoundType.Music)
        {
            Singleton<SoundManager>.Instance.OnEnableMusic -= OnSoundEnable;
            Singleton<SoundManager>.Instance.OnDisableMusic -= OnSoundDisable;
        }
        else
        {
            Singleton<SoundManager>.Instance.OnEnableSFX -= OnSoundEnable;
            Singleton<SoundManager>.Instance.OnDisableSFX -= OnSoundDisable;
        }
    }

    /// <summary>
    /// isMine defaults to false here, so character sounds resolve to enemy clips unless the caller
    /// passes true.
    /// </summary>
    public void Play(bool isMine = false)
    {
        if (audioSource == null)
        {
            return;
        }
        // Music is not checked here; its mute state comes only from Start and the manager's
        // events.
        if (soundType == SoundType.SFX && PlayerInfoKeeper.sound == false)
        {
            audioSource.mute = true;
            return;
        }
        // A source that is still playing, for example mid-fade or muted by Stop, is unmuted and
        // restored to its start volume instead of being restarted.
        if (audioSource.isPlaying)
        {
            audioSource.mute = false;
            audioSource.volume = startVolume;
            soundState = SoundState.Playing;
            return;
        }
        else
        {
            if (Singleton<SoundManager>.Instance.TryGetAudioClip(assetName, out AudioClip audioClip, isMine))
            {
                audioSource.volume = startVolume;
                audioSource.clip = audioClip;
                audioSource.PlayDelayed(delay);
                soundState = SoundState.Playing;
            }
        }
    }

    /// <summary>
    /// Uses SmoothDamp with fadeTime as the smoothing time. The AudioSource is not stopped, so
    /// after the fade it keeps playing at zero volume until Play restores it.
    /// </summary>
    private void FixedUpdate()
    {
        if (soundState == SoundState.Fade)
        {
            if (fadeTime > 0 && audioSource.volume > 0)
            {
                audioSource.volume = Mathf.SmoothDamp(audioSource.volume, 0, ref fadeVelocity, fadeTime);
            }
            else
            {
                soundState = SoundState.Stoped;
            }
        }
    }

    /// <summary>
    /// With fadeTime 0 the sound is cut by muting; otherwise FixedUpdate takes over.
    /// </summary>
    public void Stop()
    {
        if (fadeTime == 0)
        {
            soundState = SoundState.Stoped;
            if (audioSource)
            {
                audioSource.mute = true;
            }
        }
        else
        {
            soundState = SoundState.Fade;
        }
    }
}

/*
 * Persistent singleton that holds every sound clip and two broadcast channels. It survives scene
 * changes. On Awake and after each scene load, it re-announces the saved music and sound flags
 * through the OnEnable/OnDisable Music and SFX actions, which SoundController and
 * SoundtrackController subscribe to for muting. TryGetAudioClip maps a SoundController.AssetName
 * to a clip, taking character sounds from the player or enemy set and picking other sounds at
 * random from their lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Character-specific clips. TryGetAudioClip uses this set when isMine is true, and enemySounds
    /// otherwise.
    /// </summary>
    public CharacterSounds playerSounds;
    public CharacterSounds enemySounds;

    /// <summary>
    /// Searched by name from SoundtrackController.PlayRandomSoundTrack.
    /// </summary>
    public SoundtrackKeeper[] soundtracks;

    /// <summary>
    /// Each list may hold variants, and one is drawn at random per request. Any list whose asset is
    /// requested needs at least one clip, since Random.Range(0, 0) returns 0 and indexing an empty
    /// list throws.
    /// </summary>
    public List<AudioClip> onGameStart;
    public List<AudioClip> onGameEnd;
    public List<AudioClip> activationShield;
    public List<AudioClip> shieldLoop;
    public List<AudioClip> takeShield;
    public List<AudioClip> takeLife;
    public List<AudioClip> takeMana;
    public List<AudioClip> rocketShot;
    public List<AudioClip> rocketLoop;
    public List<AudioClip> rocketExplosion;
    public List<AudioClip> activationTornado;
    public List<AudioClip> tornadoLoop;
    public List<AudioClip> neutralGunShot;
    public List<AudioClip> neutralGunExplosion;
    public List<AudioClip> jumper;
    public List<AudioClip> boxBroken;
    public List<AudioClip> tornadoHit;
    public List<AudioClip> bombStart;
    public List<AudioClip> bombLoop;
    public List<AudioClip> bombHit;
    public List<AudioClip> bombRichochet;
    public List<AudioClip> hookHit;
    public List<AudioClip> hookLoop;
    public List<AudioClip> hookHitChar;
    public List<AudioClip> hookStart;
    public List<AudioClip> lightningClick;
    public List<AudioClip> lightningStorm;
    public List<AudioClip> lightningHitChar;
    public List<AudioClip> clickButton;
    public List<AudioClip> playButtonClick;

    /// <summary>
    /// Plain delegate fields, so subscribers add and remove handlers directly. The null-conditional
    /// invokes below skip them when nobody is subscribed.
    /// </summary>
    public System.Action OnEnableMusic;
    public System.Action OnDisableMusic;
    public System.Action OnEnableSFX;
    public System.Action OnDisableSFX;

    private void Awake()
    {
        // Keeps the manager and its clip lists alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // Controllers may not have subscribed yet at this point, because they wait for the
        // singleton in their own Start; they read the flags themselves when they do.
        RefreshActivityState();
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so the handler is registered only while the manager is enabled.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Runs after every scene load, whatever the load mode.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        RefreshActivityState();
    }

    /// <summary>
    /// Sends exactly one music event and one SFX event, each matching the current saved flag, to
    /// all current subscribers.
    /// </summary>
    public void RefreshActivityState()
    {
        if (PlayerInfoKeeper.music == true)
        {
            OnEnableMusic?.Invoke();
        }
        else
        {
            OnDisableMusic?.Invoke();
        }

        if (PlayerInfoKeeper.sound == true)
        {
            OnEnableSFX?.Invoke();
        }
        else
        {
            OnDisableSFX?.Invoke();
        }
    }

    /// <summary>
    /// Returns false only for none or a value outside the named set. True means a case matched, not
    /// that the clip found is non-null. isMine defaults to true here but to false in
    /// SoundController.Play.
    /// </summary>
    public bool TryGetAudioClip(SoundController.AssetName assetName, out AudioClip audioClip, bool isMine = true)
    {
        switch (assetName)
        {
            case SoundController.AssetName.none:
                audioClip = null;
                return false;
            case SoundController.AssetName.runLoop:
                // isMine selects the player's own clip over the enemy's; the same choice is made
                // for every character sound below.
                audioClip = isMine == true ? playerSounds.runSound : enemySounds.runSound;
                break;
            case SoundController.AssetName.superRunLoop:
                audioClip = isMine == true ? playerSounds.superRunSound : enemySounds.superRunSound;
                break;
            case SoundController.AssetName.jump:
                audioClip = isMine == true ? playerSounds.jumpSound : enemySounds.jumpSound;
                break;
            case SoundController.AssetName.footballTackleLoop:
                audioClip = isMine == true ? playerSounds.footballTackleSound : enemySounds.footballTackleSound;
                break;
            case SoundController.AssetName.doubleJump:
                audioClip = isMine == true ? playerSounds.doubleJumpSound : enemySounds.doubleJumpSound;
                break;
            case SoundController.AssetName.landing:
                audioClip = isMine == true ? playerSounds.landingSound : enemySounds.landingSound;
                break;
            case SoundController.AssetName.slidingLoop:
                audioClip = isMine == true ? playerSounds.slidingLoopSound : enemySounds.slidingLoopSound;
                break;
            case SoundController.AssetName.activationShield:
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to Count-1. With three clips it is 0, 1 or 2.
                audioClip = activationShield[Random.Range(0, activationShield.Count)];
                break;
            case SoundController.AssetName.shieldLoop:
                audioClip = shieldLoop[Random.Range(0, shieldLoop.Count)];
                break;
            case SoundController.AssetName.damage:
                audioClip = isMine == true ? playerSounds.damageSound : enemySounds.damageSound;
                break;
            case SoundController.AssetName.takeShield:
                audioClip = takeShield[Random.Range(0, takeShield.Count)];
                break;
            case SoundController.AssetName.takeLife:
                audioClip = takeLife[Random.Range(0, takeLife.Count)];
                break;
            case SoundController.AssetName.takeMana:
                audioClip = takeMana[Random.Range(0, takeMana.Count)];
                break;
            case SoundController.AssetName.rocketShot:
                audioClip = rocketShot[Random.Range(0, rocketShot.Count)];
                break;
            case SoundController.AssetName.rocketLoop:
                audioClip = rocketLoop[Random.Range(0, rocketLoop.Count)];
                break;
            case SoundController.AssetName.rocketExplosion:
                audioClip = rocketExplosion[Random.Range(0, rocketExplosion.Count)];
                break;
            case SoundController.AssetName.activationTornado:
                audioClip = activationTornado[Random.Range(0, activationTornado.Count)];
                break;
            case SoundController.AssetName.tornadoLoop:
                audioClip = tornadoLoop[Random.Range(0, tornadoLoop.Count)];
                break;
            case SoundController.AssetName.neutralGunShot:
                audioClip = neutralGunShot[Random.Range(0, neutralGunShot.Count)];
                break;
            case SoundController.AssetName.neutralGunExplosion:
                audioClip = neutralGunExplosion[Random.Range(0, neutralGunExplosion.Count)];
                break;
            case SoundController.AssetName.jumper:
                audioClip = jumper[Random.Range(0, jumper.Count)];
                break;
            case SoundController.AssetName.boxBroken:
                audioClip = boxBroken[Random.Range(0, boxBroken.Count)];
                break;
            case SoundController.AssetName.death:
                audioClip = isMine == true ? playerSounds.deathSound : enemySounds.deathSound;
                break;
            case SoundController.AssetName.tornadoHit:
                audioClip = tornadoHit[Random.Range(0, tornadoHit.Count)];
                break;
            case SoundController.AssetName.bombStart:
                audioClip = bombStart[Random.Range(0, bombStart.Count)];
                break;
            case SoundController.AssetName.bombLoop:
                audioClip = bombLoop[Random.Range(0, bombLoop.Count)];
                break;
            case SoundController.AssetName.bombHit:
                audioClip = bombHit[Random.Range(0, bombHit.Count)];
                break;
            case SoundController.AssetName.bombRichochet:
                audioClip = bombRichochet[Random.Range(0, bombRichochet.Count)];
                break;
            case SoundController.AssetName.hookHit:
                audioClip = hookHit[Random.Range(0, hookHit.Count)];
                break;
            case SoundController.AssetName.hookLoop:
                audioClip = hookLoop[Random.Range(0, hookLoop.Count)];
                break;
            case SoundController.AssetName.hookHitChar:
                audioClip = hookHitChar[Random.Range(0, hookHitChar.Count)];
                break;
            case SoundController.AssetName.hookStart:
                audioClip = hookStart[Random.Range(0, hookStart.Count)];
                break;
            case SoundController.AssetName.wallRichochet:
                audioClip = isMine == true ? playerSounds.wallRichochetSound : enemySounds.wallRichochetSound;
                break;
            case SoundController.AssetName.onGameEnd:
                audioClip = onGameEnd[Random.Range(0, onGameEnd.Count)];
                break;
            case SoundController.AssetName.onGameStart:
                audioClip = onGameStart[Random.Range(0, onGameStart.Count)];
                break;
            case SoundController.AssetName.airRunLoop:
                audioClip = isMine == true ? playerSounds.airRunLoopSound : enemySounds.airRunLoopSound;
                break;
            case SoundController.AssetName.wallLanding:
                audioClip = isMine == true ? playerSounds.wallLandingSound : enemySounds.wallLandingSound;
                break;
            case SoundController.AssetName.playButtonClick:
                audioClip = playButtonClick[Random.Range(0, playButtonClick.Count)];
                break;
            case SoundController.AssetName.clickButton:
                audioClip = clickButton[Random.Range(0, clickButton.Count)];
                break;
            case SoundController.AssetName.lightningClick:
                audioClip = lightningClick[Random.Range(0, lightningClick.Count)];
                break;
            case SoundController.AssetName.lightningStorm:
                audioClip = lightningStorm[Random.Range(0, lightningStorm.Count)];
                break;
            case SoundController.AssetName.lightningHitChar:
                audioClip = lightningHitChar[Random.Range(0, lightningHitChar.Count)];
                break;
            // Reached only for enum values that none of the cases name, such as an integer cast to
            // AssetName.
            default:
                audioClip = null;
                return false;
        }
        // Also reached when the selected field or list entry holds no clip.
        return true;
    }
}

/*
 * Plays a looping, non-spatial music track chosen at random by name from SoundManager.soundtracks,
 * muted or unmuted by the manager's music events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundtrackController : MonoBehaviour
{
    [SerializeField] List<string> soundtrackNames;
    [SerializeField] bool isActive;

    AudioSource audioSource;

    /// <summary>
    /// Waits for the singleton before subscribing. The track starts on its own only when isActive
    /// is set.
    /// </summary>
    IEnumerator Start()
    {
        while (Singleton<SoundManager>.Instance == null)
        {
            yield return null;
        }

        Singleton<SoundManager>.Instance.OnEnableMusic += OnSoundEnable;
        Singleton<SoundManager>.Instance.OnDisableMusic += OnSoundDisable;
        audioSource = GetComponent<AudioSource>();
        audioSource.mute = !PlayerInfoKeeper.music;

        if (isActive)
        {
            PlayRandomSoundTrack();
        }
    }

    public void PlayRandomSoundTrack()
    {
        // soundtrackNames must not be empty. Every entry whose name matches is assigned and
        // played, so with duplicates the last match is heard; with no match nothing plays.
        string soundTrackName = soundtrackNames[Random.Range(0, soundtrackNames.Count)];
        for (int i = 0; i < Singleton<SoundManager>.Instance.soundtracks.Length; i++)
        {
            if (Singleton<SoundManager>.Instance.soundtracks[i].name == soundTrackName)
            {
                audioSource.clip = Singleton<SoundManager>.Instance.soundtracks[i].sound;
                // spatialBlend 0 makes the track fully 2D, so the listener's position does not
                // change its volume.
                audioSource.loop = true;
                audioSource.spatialBlend = 0;
                audioSource.Play();
            }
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

    void OnDestroy()
    {
        if (Singleton<SoundManager>.Instance == null)
        {
            return;
        }
        Singleton<SoundManager>.Instance.OnEnableMusic -= OnSoundEnable;
        Singleton<SoundManager>.Instance.OnDisableMusic -= OnSoundDisable;
    }
}

/// <summary>
/// Inspector pair linking a track name to its clip.
/// </summary>
[System.Serializable]
public class SoundtrackKeeper
{
    public string name;
    public AudioClip sound;
}

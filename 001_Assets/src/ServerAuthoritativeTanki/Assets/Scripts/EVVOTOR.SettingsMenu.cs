/*
 * Ties two sliders to the sound and music flags: Awake sets the sliders from the flags, and each
 * frame Update writes them back, counting values above 0.5 as on, and refreshes SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {
    public Slider soundSlider;
    public Slider musicSlider;
 
	void Awake () {
        soundSlider.value = PlayerInfoKeeper.sound ? 1 : 0;
        musicSlider.value = PlayerInfoKeeper.music ? 1 : 0;                
	}

    private void Update () {
        PlayerInfoKeeper.sound = soundSlider.value > 0.5f;
        PlayerInfoKeeper.music = musicSlider.value > 0.5f;

        Singleton<SoundManager>.Instance.RefreshActivityState ();
	}

    public void ChangeLanguage(string languageName)
    {
        Singleton<SettingsManager>.Instance.language.ChangeLanguage(languageName);
    }
}

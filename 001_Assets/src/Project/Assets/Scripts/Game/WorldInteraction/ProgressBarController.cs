/*
 * Runs on the loading screen. Awake reads the game mode, shows the level loading panel and starts
 * loading the scene named by SceneLoader's static fields, with either real async progress or a
 * timed fake bar. Both paths hold back scene activation until the bar reads full, so the new scene
 * never appears before the bar fills. Only RandomLevel and BotEvent start a load; other modes
 * leave the screen idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProgressBarController : MonoBehaviour {
    [SerializeField]
    GameObject levelLoading;
    [SerializeField]
    GameObject eventLoading;
    [SerializeField]
    Image levelProgBar;
    [SerializeField]
    Image eventProgBar;
    [SerializeField]
    Text loadingText;
    [SerializeField]
    Image characterSkin;
    [SerializeField]
    TextController characterName;

    float fakeIncrement;
    float fakeTimer;


    Image currentProgBar;

    void Awake()
    {
        switch (Singleton<SettingsManager>.Instance.gameModeSettings.gameMod)
        {
            case GameMode.RandomLevel:
                {
                    currentProgBar = levelProgBar;
                    levelLoading.SetActive(true);
                    LoadLevel(SceneLoader.targetSceneName, SceneLoader.isFakeLoading);
                    break;
                }
            case GameMode.BotEvent:
                {
                    // For a bot event, the opponent's avatar sprite and name label are filled in
                    // before loading starts.
                    characterSkin.sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[Singleton<SettingsManager>.Instance.gameModeSettings.CurrentSpecialBotAvatar];
                    characterName.ChangeLableName(Singleton<SettingsManager>.Instance.gameModeSettings.CurrentSpecialEventInfo.opponentAvatarSKU);
                    currentProgBar = levelProgBar;
                    levelLoading.SetActive(true);
                    LoadLevel(SceneLoader.targetSceneName, SceneLoader.isFakeLoading);
                    break;
                }
        }
    }

    //Load that scene! Smart, eh?
    public void LoadLevel(string sceneName, bool isFakeLoadingBar)
    {
        currentProgBar.fillAmount = 0;
        loadingText.text = "Loading...";
        if (!isFakeLoadingBar)
        {
            StartCoroutine(LoadLevelWithRealProgress(sceneName));
        }
        else
        {
            StartCoroutine(LoadLevelWithFakeProgress(sceneName, SceneLoader.IncrementAmount, SceneLoader.waitAfterIncrement));
        }
    }

    IEnumerator LoadLevelWithRealProgress(string sceneName)
    {
        yield return new WaitForSeconds(0.1f);
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
        // With activation held back, Unity stops progress at 0.9 and isDone stays false until
        // activation is allowed. The loop below waits for that value, snaps the bar to full and
        // then lets the scene switch.
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            currentProgBar.fillAmount = ao.progress;
            if (ao.progress == 0.9f)
            {
                currentProgBar.fillAmount = 1;
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    IEnumerator LoadLevelWithFakeProgress(string sceneName, float fakeIncrement, float waitAfterIncrement)
    {
        yield return new WaitForSeconds(0.1f);
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
        ao.allowSceneActivation = false;
        // fillAmount is clamped to 0..1, so an overshoot still lands on 1. With an increment of
        // 0.25 the bar reads 0.25, 0.5, 0.75 and 1, waiting only after the first three steps.
        while (currentProgBar.fillAmount != 1)
        {
            currentProgBar.fillAmount += fakeIncrement;
            if (currentProgBar.fillAmount != 1)
            {
                yield return new WaitForSeconds(waitAfterIncrement);
            }
        }
        if (currentProgBar.fillAmount == 1)
        {
            ao.allowSceneActivation = true;
        }
    }
}

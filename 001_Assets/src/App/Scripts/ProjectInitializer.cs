using System;
using UnityEngine;
using UnityEngine.SceneManagement;

//Bootstrap of the first scene. Its object (with NetworkClient and SettingsManager) lives through all scenes.
//FindServer reports the chosen server; then it connects and opens the main menu.
public class ProjectInitializer : MonoBehaviour
{
    [SerializeField]
    private string mainMenuSceneName = "MainMenu";

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ReadStartArguments(Environment.GetCommandLineArgs());
    }

    //A headless bot client is started with: -botName <name> [-deviceId <id>] [-skinId <n>]
    private void ReadStartArguments(string[] args)
    {
        for (int i = 0; i < args.Length - 1; i++)
        {
            switch (args[i])
            {
                case "-botName":
                    StartArgumentsHolder.isBot = true;
                    StartArgumentsHolder.botName = args[i + 1];
                    break;
                case "-deviceId":
                    StartArgumentsHolder.deviceId = args[i + 1];
                    break;
                case "-skinId":
                    StartArgumentsHolder.skinId = Convert.ToInt32(args[i + 1]);
                    break;
            }
        }
        if (StartArgumentsHolder.isBot)
        {
            if (StartArgumentsHolder.deviceId == null)
            {
                StartArgumentsHolder.deviceId = StartArgumentsHolder.botName;
            }
            Singleton<SettingsManager>.Instance.characterSettings.isAI = true;
        }
    }

    public void OnServerWasFound()
    {
        Singleton<NetworkingBase>.Instance.InitializeSocket();
        GameEnergyManager.Init();
        GameEnergyManager.isInited = true;
        SceneManager.LoadScene(mainMenuSceneName);
    }
}

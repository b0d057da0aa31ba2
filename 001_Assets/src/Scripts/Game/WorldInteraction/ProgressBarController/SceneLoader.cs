/*
 * Stores the target scene and loading style in static properties, then switches to the LoadScene
 * scene, where the progress bar reads them. LoadScene leaves IncrementAmount and
 * waitAfterIncrement unchanged; only FakeLoadScene sets them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class SceneLoader {

    public static string targetSceneName { get; private set; }
    public static bool isFakeLoading { get; private set; } 
    public static float IncrementAmount { get; private set; }
    public static float waitAfterIncrement { get; private set; }

    public static void LoadScene(string SceneName)
    {
        targetSceneName = SceneName;
        isFakeLoading = false;
        SceneManager.LoadScene("LoadScene", LoadSceneMode.Single);      
        
    }

    public static void FakeLoadScene(string SceneName, float fakeIncrementAmount, float waitTimeAfterIncrement)
    {
        targetSceneName = SceneName;
        isFakeLoading = true;
        IncrementAmount = fakeIncrementAmount;
        waitAfterIncrement = waitTimeAfterIncrement;
        SceneManager.LoadScene("LoadScene", LoadSceneMode.Single);
    }
}

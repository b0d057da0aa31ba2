/*
 * Hides the target object at once, waits for SettingsManager to exist, then shows it after
 * afterDeathMainMenuButtonTimer seconds. A value of zero shows it without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetActiveElementAfterTimeout : MonoBehaviour {
    [SerializeField]
    GameObject objectToActivate;

    IEnumerator Start()
    {
        objectToActivate.SetActive(false);
        while (Singleton<SettingsManager>.Instance == null)
        {
            yield return null;
        }
        if(Singleton<SettingsManager>.Instance.UISettings.afterDeathMainMenuButtonTimer != 0)
        {
            yield return new WaitForSeconds(Singleton<SettingsManager>.Instance.UISettings.afterDeathMainMenuButtonTimer);
        }
        
        objectToActivate.SetActive(true);
    }
}

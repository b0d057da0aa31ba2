/*
 * Shows the scared princess when the special event is active and the normal one otherwise. The
 * same check runs in OnEnable, which Unity calls before Start, and again on every reactivation.
 */
using UnityEngine;

public class PrincessHandler : MonoBehaviour
{
    [SerializeField]private GameObject princessNormal;
    [SerializeField]private GameObject princessScared;


    public PrincessHandler()
    {
    }

    private void Start()
    {
        princessScared.SetActive(Singleton<SettingsManager>.Instance.gameModeSettings.IsSpeshialEventActived);
        princessNormal.SetActive(! Singleton<SettingsManager>.Instance.gameModeSettings.IsSpeshialEventActived);
       
    }

    private void OnEnable()
    {
        princessScared.SetActive(Singleton<SettingsManager>.Instance.gameModeSettings.IsSpeshialEventActived);
        princessNormal.SetActive(! Singleton<SettingsManager>.Instance.gameModeSettings.IsSpeshialEventActived);
       
    }


}

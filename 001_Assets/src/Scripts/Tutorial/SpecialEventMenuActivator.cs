/*
 * At Start, shows either the special-event interface or the normal menu, depending on the
 * special-event flag.
 */
using UnityEngine;

public class SpecialEventMenuActivator : MonoBehaviour {
    [SerializeField]
    private GameObject specialEventInterface;
    [SerializeField]
    private GameObject menuInterface;
    private void Start()
    {
        bool isActive = SettingsManager.Instance.gameModeSettings.IsSpeshialEventActived;

        specialEventInterface.SetActive(isActive);
        menuInterface.SetActive(!isActive);
    }
}

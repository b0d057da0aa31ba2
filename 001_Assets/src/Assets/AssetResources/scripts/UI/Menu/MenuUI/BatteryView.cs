/*
 * Shows the player's energy charges and a countdown to the next restore. Start hides both widgets,
 * waits until GameEnergyManager is initialised, shows the charge count and then sets isActive.
 * From then on, Update refreshes both texts once every refreshTime second through ShowRestoreTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BatteryView : MonoBehaviour {
    [SerializeField]
    bool isActive = false;
    [SerializeField]
    Text chargesLeft;
    [SerializeField]
    Text timeLeftForRestore;
    /// <summary>
    /// Time.time at which the next refresh is due; because it starts at 0, the first Update after
    /// activation refreshes at once.
    /// </summary>
    float nextTime;
    [SerializeField]
    bool hideTimeWhelFullCharge = true;
    float refreshTime = 1;
    // Use this for initialization
    IEnumerator Start() {
        chargesLeft.transform.parent.GetComponent<Image>().enabled = false;
        chargesLeft.text = string.Empty;
        timeLeftForRestore.transform.parent.gameObject.SetActive(false);

        while (!GameEnergyManager.isInited)
            yield return null;

        chargesLeft.transform.parent.GetComponent<Image>().enabled = true;
        chargesLeft.text = string.Empty;
        chargesLeft.text = string.Empty + GameEnergyManager.currentEnergy;

        var secondsTimeDelta = GameEnergyManager.energyRestoreTime.Seconds;
        // Only the Seconds component is checked here: a negative one shows "00:00" and leaves the
        // timer panel hidden.
        if (secondsTimeDelta < 0) {
            timeLeftForRestore.text = "00:00";
        } else {
            timeLeftForRestore.transform.parent.gameObject.SetActive(true);
        }
        isActive = true;
    }

    void Update() {
        if (isActive && GameEnergyManager.isInited) {
            if (Time.time >= nextTime) {
                nextTime = Time.time + refreshTime;
                ShowRestoreTime();
            }
        }
    }

    void ShowRestoreTime () {
        chargesLeft.text = string.Empty + GameEnergyManager.currentEnergy;
        // When the restore time is at or below zero, the countdown reads 00:00, and its panel is
        // hidden if hideTimeWhelFullCharge is set.
        if (GameEnergyManager.energyRestoreTime.TotalSeconds <= 0) {
            if (hideTimeWhelFullCharge) {
                timeLeftForRestore.transform.parent.gameObject.SetActive(false);
            }
            timeLeftForRestore.text = "00:00";
            return;
        }
        // Minutes are TotalMinutes truncated, so they aren't capped at 59: 125 seconds shows
        // "02:05", and 6000 seconds shows "100:00".
        var minutes = (int)GameEnergyManager.energyRestoreTime.TotalMinutes;
        var seconds = GameEnergyManager.energyRestoreTime.Seconds;
        var i_minutes = minutes + ":";
        if (minutes < 10) {
            i_minutes = "0" + minutes + ":";
        }
        var i_seconds = string.Empty + seconds;
        if (seconds < 10) {
            i_seconds = "0" + seconds;
        }

        timeLeftForRestore.text = i_minutes + i_seconds;
    }
}

/*
 * Counts down the seconds before a game in a text, once a second from the room setting down to 0,
 * which shows as empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// "Waiting for players" panel with the pre-game countdown.
public class WaitForGameView : MonoBehaviour
{
    [SerializeField]
    private Text timeoutText;

    public void SetTimeoutText(int seconds)
    {
        timeoutText.text = seconds > 0 ? seconds.ToString() : string.Empty;
    }

    public void StartPreGameTimeout()
    {
        // Stops any countdown already running, so two countdowns never write the text at once.
        StopAllCoroutines();
        StartCoroutine(PreGameTimeout(Singleton<SettingsManager>.Instance.roomSettings.preGameTimeoutSeconds));
    }

    private IEnumerator PreGameTimeout(int seconds)
    {
        for (int i = seconds; i >= 0; i--)
        {
            SetTimeoutText(i);
            yield return new WaitForSeconds(1);
        }
    }
}

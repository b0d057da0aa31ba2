/*
 * Counts down from the room's final-countdown seconds, restarting on each enable, and writes the
 * remainder every frame as two-digit seconds and hundredths, stopping at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalCountdownView : MonoBehaviour
{
	public Text countdownSecondsText;
	private float currentTime;

	void OnEnable ()
	{
		currentTime = Singleton<SettingsManager>.Instance.roomSettings.finalCountdownSeconds;
	}
	
	// Update is called once per frame
	void Update ()
	{
		string seconds = (currentTime < 10f ? "0" : string.Empty) + (int)currentTime;
		// The fractional part is scaled to hundredths, so 7.25 seconds shows as 07:25.
		float time = (currentTime % 1f) * 100f;
		string msec = (time < 10f ? "0" : string.Empty) + (int)time;
		countdownSecondsText.text = seconds + ":" + msec;

		currentTime = Mathf.Clamp(currentTime - Time.deltaTime, 0f, float.MaxValue);
	}

	void OnDisable ()
	{
	}
}

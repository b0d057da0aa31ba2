/*
 * Builds up a start boost charge while the button is held and lets it drain when released,
 * updating a caption each time the charge moves into a different zone. Update runs only while the
 * game is not in the ActiveGame state. It steps the charge once every overchargeIncreaseTime
 * seconds from CharacterSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class StartBoostButton : MonoBehaviour
{
    private CharacterSettings.StartBoostZones prevBoostZone;
    private float currentOverchargeValue;
    private bool isButtonDown;
    private float currentTime;
    private CharacterSettings settings;

    [SerializeField]
    private Text currentBoostText;
    [SerializeField]
    private List<BoostZoneCaption> captionsList;

    public CharacterSettings.StartBoostZones currentBoostZone
    {
        get
        {
            // The charge is rounded to an int, with halves going to even, so 0.4 and 0.5 both give
            // 0. It is then tested against the numeric values of Yellow, Green and Red in that
            // order; anything above Red is Black.
            if (Convert.ToInt32(currentOverchargeValue) == 0)
            {
                return CharacterSettings.StartBoostZones.None;
            }          
            if(Convert.ToInt32(currentOverchargeValue) <= Convert.ToInt32(CharacterSettings.StartBoostZones.Yellow))
            {
                return CharacterSettings.StartBoostZones.Yellow;
            }          
            if(Convert.ToInt32(currentOverchargeValue) <= Convert.ToInt32(CharacterSettings.StartBoostZones.Green))
            {
                return CharacterSettings.StartBoostZones.Green;
            }          
            if(Convert.ToInt32(currentOverchargeValue) <= Convert.ToInt32(CharacterSettings.StartBoostZones.Red))
            {
                return CharacterSettings.StartBoostZones.Red;
            }
            return CharacterSettings.StartBoostZones.Black;
        }
    }

    private void Awake()
    {
        prevBoostZone = CharacterSettings.StartBoostZones.None;
        settings = Singleton<SettingsManager>.Instance.characterSettings;
    }

    private void OnButtonDown()
    {
        isButtonDown = true;
    }

    private void OnButtonUp()
    {
        isButtonDown = false;
    }

    private void Update()
    {
        if(Singleton<GameManager>.Instance.gameState == GameManager.GameState.ActiveGame)
        {
            return;
        }

        currentTime += Time.deltaTime;
        if (currentTime >= settings.overchargeIncreaseTime)
        {
            // The timer resets to zero rather than subtracting the interval, so any time left over
            // past the interval is dropped.
            currentTime = 0;
            if (isButtonDown)
            {
                currentOverchargeValue += settings.increaseOverchargePerTime;
            }
            else
            {
                currentOverchargeValue -= settings.increaseOverchargePerTime;
            }

            if (currentOverchargeValue < 0)
            {
                currentOverchargeValue = 0;
            }

            // prevBoostZone starts at None, so the caption is first written when the charge leaves
            // None.
            if (prevBoostZone != currentBoostZone)
            {
                UpdateText();
            }
            prevBoostZone = currentBoostZone;
        }
    }

    private void LateUpdate()
    {
    }

    private void UpdateText()
    {
        // If no list entry matches, Find returns a default BoostZoneCaption and the text is set to
        // its null caption.
        BoostZoneCaption boostZone = captionsList.Find(zone => zone.boostZone == currentBoostZone);
        currentBoostText.text = boostZone.caption;
    }

    [Serializable]
    private struct BoostZoneCaption
    {
        public CharacterSettings.StartBoostZones boostZone;
        public string caption;
    }
}

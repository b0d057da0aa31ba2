/*
 * Fills a UI Text with the localized string for labelName and falls back to the label itself when
 * there is no language or no matching key. It reapplies the text whenever the language changes,
 * and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour
{
    [SerializeField]
    private string labelName;

    private Text textComponent;

    private void Start()
    {
        textComponent = GetComponent<Text>();

        textComponent.text = string.Empty;

        // A null label becomes empty so the key passed to ContainsKey is never null.
        if (labelName == null)
            labelName = string.Empty;

        // The handler is subscribed only if a language exists at Start.
        if (SettingsManager.Instance.language != null)
            SettingsManager.Instance.language.OnLanguageChanged += ApplyText;
        ApplyText();
    }

    /// <summary>
    /// May run before Start; the text is then applied later, once textComponent is set.
    /// </summary>
    public void ChangeLableName(string newLabel)
    {
        labelName = newLabel;
        ApplyText();
    }

    private void ApplyText()
    {
        if (SettingsManager.Instance.language == null)
        {
            if (textComponent != null)
                textComponent.text = labelName;
            return;
        }

        if (SettingsManager.Instance.language.currentLanguage.ContainsKey(labelName))
        {
            if (textComponent != null)
                textComponent.text = SettingsManager.Instance.language.currentLanguage[labelName];
        }
        else
        {
            if (textComponent != null)
                textComponent.text = labelName;
        }
    }

    private void OnDestroy()
    {
        if(SettingsManager.Instance != null)
            if(SettingsManager.Instance.language != null)
                SettingsManager.Instance.language.OnLanguageChanged -= ApplyText;
    }
}

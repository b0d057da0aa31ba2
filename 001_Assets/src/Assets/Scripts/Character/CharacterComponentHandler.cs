using UnityEngine;

//Base of the handlers that make up a character; Character runs them each physics step.
public class CharacterComponentHandler : MonoBehaviour
{
    protected Character character;
    protected CharacterSettings config;
    protected CharacterController characterController;
    protected float currentknockOutTime;

    protected virtual void Awake()
    {
        character = GetComponent<Character>();
        characterController = GetComponent<CharacterController>();
        if (character != null)
        {
            config = character.isSpecialBot ? Singleton<SettingsManager>.Instance.specialBotSettings : Singleton<SettingsManager>.Instance.characterSettings;
        }
    }
}

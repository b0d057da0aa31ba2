/*
 * Shows the avatar sprite for the stored avatarId and opens the character picker on click. Update
 * reassigns the sprite every frame, so a change to avatarId appears without this view being told,
 * but avatarId must stay a valid index into avatarsList.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelector : MonoBehaviour
{
    [SerializeField]
    private Image currentImage;
    private int currentImageIndex;

    [SerializeField]
    private GameObject SelectChar;

    // Use this for initialization
    void Start()
    {
        currentImage.sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[PlayerInfoKeeper.avatarId];
    }

    // Update is called once per frame
    void Update()
    {
        currentImage.sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[PlayerInfoKeeper.avatarId];
    }

    public void OnButtonClick()
    {
         SelectChar.SetActive(true); 
    }
}

/*
 * Shows a player's marker on the map screen in red or blue. Awake sets the icon's scale to the
 * in-game UI manager's scale divided by 1.5, so a manager at scale 1 gives an icon at about 0.67.
 */
using UnityEngine;
using UnityEngine.UI;

internal class UserMapIconView : MonoBehaviour
{  
    [SerializeField] public Image icon;
    [SerializeField] public Sprite RedSprite;
    [SerializeField] public Sprite BlueSprite;

    public enum UserSpriteMapIcon
    {
        Red,
        Blue
    }

    public PlayerInfo userInfo { get; set; }
    private void Awake()
    {
        icon.GetComponent<RectTransform>().localScale = Singleton<IngameUIManager>.Instance.GetComponent<RectTransform>().localScale / 1.5f;
    }

    public void SetSprite(UserSpriteMapIcon sprite)
    {
        switch (sprite)
        {
            case UserSpriteMapIcon.Blue:
                icon.sprite = BlueSprite;
                break;
            case UserSpriteMapIcon.Red:
                icon.sprite = RedSprite;
                break;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

// The icon of the next ability over a character's head.
public class NextAbilityView : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer icon;
    [SerializeField]
    private List<Sprite> abilitySprites = new List<Sprite>();

    public void SetNextAbility(AbilityType type)
    {
        icon.enabled = type != AbilityType.None;
        icon.sprite = abilitySprites[(int)type];
    }
}

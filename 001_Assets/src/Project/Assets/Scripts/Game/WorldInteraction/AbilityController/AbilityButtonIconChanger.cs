/*
 * Drives the ability button UI for the local player. Once the networking singleton and its local
 * player exist, it binds the button to that player's AbilityHandler. After that, every physics
 * tick mirrors the held ability and the ability count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityButtonIconChanger : MonoBehaviour {
    [SerializeField]
    Button AbilityButton;
    [SerializeField]
    Image AbilityIcon;
    AbilityHandler abilityHandler;
    [SerializeField]
    Sprite[] spriteArray;
    [SerializeField]
    Text AbilitiesCount;

    /// <summary>
    /// Waits frame by frame, first for the NetworkingBase instance and then for its me object,
    /// because the handler lives under that player. FixedUpdate does nothing until abilityHandler
    /// is set here.
    /// </summary>
    IEnumerator Start()
    {
        while (Singleton<NetworkingBase>.Instance == null)
        {
            yield return null;
        }

        while(Singleton<NetworkingBase>.Instance.me == null)
        {
            yield return null;
        }

        abilityHandler = Singleton<NetworkingBase>.Instance.me.transform.Find("AbilityHandler").GetComponent<AbilityHandler>();
        AbilityButton.onClick.AddListener(abilityHandler.TryUseCurrentAbility);
    }

    private void FixedUpdate()
    {
        if (abilityHandler != null)
        {
            if (abilityHandler.usersCurrentAbility == AbilityHandler.Abilities.None)
            {
                AbilityButton.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                AbilityButton.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
            // The ability enum value indexes spriteArray directly, so the array must follow the
            // enum's order, None included.
            Sprite abilitySprite = spriteArray[(int)abilityHandler.usersCurrentAbility];
            if (AbilityIcon.sprite != abilitySprite)
            {
                AbilityIcon.sprite = abilitySprite;
                AbilityIcon.GetComponent<Animator>().SetTrigger("StartScale");
            }
            if(abilityHandler != null)
            {
                if (AbilitiesCount != null)
                {
                    AbilitiesCount.text = "" + abilityHandler.usersAbilityCount;
                }
            }
        }
    }
}

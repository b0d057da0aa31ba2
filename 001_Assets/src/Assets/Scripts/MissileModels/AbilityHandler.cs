/*
 * Keeps one launcher per ability type, made from launcherPrefab as a child of this object, plus
 * the list of types currently held. Adding an ability tops up an existing launcher or makes a new
 * one, and the first held type is the current one. RemoveListener drops a finished launcher from
 * the dictionary and its type from the list. The owning Character is this object's parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbilityHandler : MonoBehaviour, IAbilityListContainer
{
    // The button icons are indexed by AbilityType; this keeps the name the UI uses.
    public static class Abilities
    {
        public const AbilityType None = AbilityType.None;
    }

    [SerializeField]
    private GameObject launcherPrefab;

    public List<AbilityType> availableAbilities = new List<AbilityType>();
    public Dictionary<AbilityType, AbilityLauncher> launchers = new Dictionary<AbilityType, AbilityLauncher>();

    public Action OnAbilityAdded;
    public Action OnAbilityRemoved;

    public bool isSpecialBot
    {
        get { return transform.parent.GetComponent<Character>().isSpecialBot; }
    }

    public bool canTakeNewAbility
    {
        // A new ability is accepted only while none is held.
        get { return availableAbilities.Count == 0; }
    }

    public AbilityType usersCurrentAbility
    {
        get { return availableAbilities.Count > 0 ? availableAbilities[0] : Abilities.None; }
    }

    public int usersAbilityCount
    {
        get
        {
            AbilityLauncher launcher;
            // Gives 0 when nothing is held or when no launcher exists for the current type.
            return launchers.TryGetValue(usersCurrentAbility, out launcher) ? launcher.GetCurrentAmmo : 0;
        }
    }

    public void AddAbility(AbilityType type)
    {
        AbilityLauncher launcher;

        // A newly created launcher gets no IncreaseAmmo call here.
        if (launchers.TryGetValue(type, out launcher))
            launcher.IncreaseAmmo();
        else
            CreateLauncher(type);

        // The type is listed once, however many pickups stack on its launcher.
        if (!availableAbilities.Contains(type))
            availableAbilities.Add(type);

        if (OnAbilityAdded != null)
            OnAbilityAdded();
    }

    public void RemoveAbility(AbilityType type)
    {
        availableAbilities.Remove(type);

        if (OnAbilityRemoved != null)
            OnAbilityRemoved();
    }

    public void UseAbility(AbilityType type)
    {
        // The null listener id marks a local use, whereas AbilityView passes the remote one.
        launchers[type].Use(null);
    }

    public void TryUseCurrentAbility()
    {
        if (usersCurrentAbility != Abilities.None)
            UseAbility(usersCurrentAbility);
    }

    public void UseUltimativeAbility()
    {
        AbilityLauncher launcher = GetLauncher(AbilityType.Shield);

        // The shield ultimate gets one ammo if it has none, so it fires regardless of pickups.
        if (launcher.GetCurrentAmmo <= 0)
            launcher.IncreaseAmmo();

        launcher.Use(null);
    }

    public AbilityLauncher GetLauncher(AbilityType type)
    {
        AbilityLauncher launcher;

        if (!launchers.TryGetValue(type, out launcher))
            launcher = CreateLauncher(type);

        return launcher;
    }

    private AbilityLauncher CreateLauncher(AbilityType type)
    {
        AbilityLauncher launcher = Instantiate(launcherPrefab, transform).GetComponent<AbilityLauncher>();
        launcher.behaviour = this;
        launcher.abilityType = type;
        // The launcher learns whether the owning character belongs to the local player.
        launcher.SetIdentity(transform.parent.GetComponent<NetworkView>().IsMine);
        launcher.InitChargeType(type);
        launchers.Add(type, launcher);
        return launcher;
    }

    // A launcher that has no ammo and no charges left is destroyed and leaves the list.
    public void RemoveListener(AbilityBehaviour ability)
    {
        launchers.Remove(ability.abilityType);

        if (availableAbilities.Contains(ability.abilityType))
            RemoveAbility(ability.abilityType);
    }

    public GameObject GetCurrent()
    {
        return gameObject;
    }
}

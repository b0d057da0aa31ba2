/*
 * Pickup point that gives its ability to the local character on entry and is desaturated while the
 * local ability handler cannot take another. Start waits until networking and the local character
 * exist, then subscribes to the handler's add and remove events and runs the base start.
 */
using System.Collections;
using UnityEngine;

public class AbilitySpawnPoint : BaseSpawnPoint
{
    [SerializeField]
    private AbilityType currentAbility;
    private PowerupSpawnManager spawnManager;
    private AbilityHandler abilityHandler;

    private IEnumerator Start()
    {
        // Yielding null checks again each frame.
        while (Singleton<NetworkingBase>.Instance == null)
            yield return null;

        while (NetworkingBase.Instance.me == null)
            yield return null;

        abilityHandler = NetworkingBase.Instance.me.transform.Find("AbilityHandler").GetComponent<AbilityHandler>();
        abilityHandler.OnAbilityAdded += UpdateState;
        abilityHandler.OnAbilityRemoved += UpdateState;

        base.Start();
    }

    public void Init(AbilityType type, PowerupSpawnManager spawnManager)
    {
        this.spawnManager = spawnManager;
        currentAbility = type;
    }

    protected override void OnMyCharEntered(Character myChar)
    {
        // A full handler ignores the entry.
        if (!abilityHandler.canTakeNewAbility)
            return;

        // When the local user leads the leaderboard, a Teleport pickup is passed back to the spawn
        // manager as Teleport before the ability is added.
        if (Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[0].UserId == NetworkingBase.Instance.me.id && currentAbility == AbilityType.Teleport)
        {
            spawnManager.InitSpawnPoint(this, AbilityType.Teleport);
        }
        myChar.transform.Find("AbilityHandler").GetComponent<AbilityHandler>().AddAbility(currentAbility);
        base.OnMyCharEntered(myChar);
    }

    private void UpdateState()
    {
        float value = 0;

        if (abilityHandler.canTakeNewAbility)
        {
            value = 1;
        }
        else
        {
            value = 0;
        }

        // Saturation is 1 when a new ability can be taken and 0 otherwise, on both the point and
        // its icon child.
        GetComponent<SpriteRenderer>().material.SetFloat("_Saturation", value);
        transform.Find("Tex_Ability_1").GetComponent<SpriteRenderer>().material.SetFloat("_Saturation", value);
    }
}

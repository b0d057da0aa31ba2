/*
 * Holds ultimate-ability charges and starts the ability when asked. FixedUpdate watches for player
 * input or a command queued by UseAbility. When enough charges exist, it spends the shield's mana
 * cost from settings and calls the ability handler. Special bots can always start the ability and
 * spend nothing, and a shield booster, when activated and available, adds one charge at the start
 * countdown.
 */
using UnityEngine;

public class ManaHandler : CharacterComponentHandler
{
    public int manaCharges;
    private bool isStartAbilityCommandReceived;

    private void Start()
    {
        manaCharges = config.ManaCharges;
        Singleton<GameManager>.Instance.OnStartCountdown += UseShieldBooster;
    }

    private void FixedUpdate()
    {
        // Nothing happens until Singleton<NetworkingBase>.Instance.me is set.
        if (!Singleton<NetworkingBase>.Instance.me) return;
        if (InputController.current.IsUseUltimativeAbility && !character.isSpecialBot ||
            isStartAbilityCommandReceived)
        {
            GameLogger.WriteLog("Ulti");
            if (CanStartUltimative())
            {
                UseUltiMana();
                character.abilityHandler.UseUltimativeAbility();
                // The request stays pending while charges are short, so it fires as soon as enough
                // arrive, and the log line repeats every step in the meantime.
                isStartAbilityCommandReceived = false;
            }
        }
    }

    private bool CanStartUltimative()
    {
        if (character.isSpecialBot)
        {
            return true;
        }

        var ultimativeCost = Singleton<SettingsManager>.Instance.abilitySettings.shield.manaCost;
        // Example: a cost of 2 with 1 charge blocks the ability, while 3 charges let it start and
        // leave 1.
        return ultimativeCost <= manaCharges;
    }

    private void UseUltiMana()
    {
        if (character.isSpecialBot) return;
        manaCharges -= Singleton<SettingsManager>.Instance.abilitySettings.shield.manaCost;
    }

    public void AddManaCharge(int manaCharge)
    {
        manaCharges += manaCharge;
    }

    public void UseShieldBooster()
    {
        if (PlayerInfoKeeper.isShieldBoostersActivated && !character.isSpecialBot)
        {
            if (PlayerInfoKeeper.shieldBoostersAmount > 0)
            {
                AddManaCharge(1);
                PlayerInfoKeeper.shieldBoostersAmount--;
            }
            else
            {
                PlayerInfoKeeper.shieldBoostersAmount = 0;
            }
        }
    }

    private void OnDestroy()
    {
    }

    public void UseAbility()
    {
        isStartAbilityCommandReceived = true;
    }
}

/*
 * Tracks a character's lives and a window of immortality after each hit. DecreaseLifeCount ignores
 * hits while the character is immortal; otherwise it removes a life, starts immortalityTime
 * seconds of immortality and updates the lives UI. Reaching zero disqualifies the local player or,
 * for a special bot, raises the special-bot event. Lives start at config.lifeCount, and a life
 * booster is applied when the game's start countdown fires.
 */
using UnityEngine;

public class LifeHandler : CharacterComponentHandler
{
    [SerializeField]
    private int lifes;
    private float immortalityEndTime;
    public float immortalityTime = 3f;

    /// <summary>
    /// This is derived from immortalityEndTime, which Start sets to the current time, so the
    /// character starts out mortal.
    /// </summary>
    public bool isImmortal
    {
        get { return immortalityEndTime > Time.time; }
    }

    private void Start()
    {
        lifes = config.lifeCount;
        immortalityEndTime = Time.time;
        Singleton<GameManager>.Instance.OnStartCountdown += UseLifeBooster;
    }

    public void Proceed()
    {
    }

    public void DecreaseLifeCount()
    {
        if (Time.time < immortalityEndTime)
        {
            return;
        }
        lifes--;
        character.soundView.PlayDeath();
        immortalityEndTime = Time.time + immortalityTime;
        Singleton<IngameUIManager>.Instance.ChangeLifesCount(lifes);
        // Only a count of exactly zero triggers this, so later hits that take lives below zero do
        // not repeat it. For a player the steps are: raise the event, mark the player disqualified
        // locally, tell the network, then leave.
        if (lifes == 0 && !character.isSpecialBot)
        {
            Singleton<GameManager>.Instance.OnPlayerDisqualified.Invoke();
            Singleton<GameManager>.Instance.DisqualifyPlayer(Singleton<NetworkingBase>.Instance.me.id);
            Singleton<NetworkingBase>.Instance.SendPlayerDisqualified(Singleton<NetworkingBase>.Instance.me.id);

            Singleton<GameManager>.Instance.Leave();
        }
        if (lifes == 0 && character.isSpecialBot)
        {
            Singleton<GameManager>.Instance.OnSpecialBotDisqualified.Invoke();
        }
    }

    public void IncreaseLifeCount()
    {
        if (character.isSpecialBot)
        {
            return;
        }
        lifes++;
        Singleton<IngameUIManager>.Instance.ChangeLifesCount(lifes);
    }

    /// <summary>
    /// Returns the remaining seconds of immortality rather than an absolute time, and the value is
    /// negative once immortality has run out.
    /// </summary>
    public float GetImmortalityEndTime()
    {
        return immortalityEndTime - Time.time;
    }

    /// <summary>
    /// This only raises lives up to the default and never lowers a higher count, but it always
    /// refreshes the UI.
    /// </summary>
    public void RestoreLifesToDefault()
    {
        if (lifes<config.lifeCount)
        {
            lifes = config.lifeCount;
        }
        Singleton<IngameUIManager>.Instance.ChangeLifesCount(lifes);
    }

    public void UseLifeBooster()
    {
        // Boosters apply only to non-bots while the feature is on, and each booster gives one life
        // and is used up.
        if (PlayerInfoKeeper.isLifeBoostersActivated && !character.isSpecialBot)
        {
            if (PlayerInfoKeeper.lifeBoostersAmount > 0)
            {
                IncreaseLifeCount();
                PlayerInfoKeeper.lifeBoostersAmount--;
            }
            else
            {
                PlayerInfoKeeper.lifeBoostersAmount = 0;
            }
        }
    }

    private void OnDestroy()
    {
    }
}

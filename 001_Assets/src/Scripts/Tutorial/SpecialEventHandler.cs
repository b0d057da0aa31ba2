/*
 * Runs the bot-event match against a special bot. Start finds the bot among the leaderboard
 * players, names it from the localized opponent key and gets its AbilityHandler. Update then fires
 * the bot's lightning on a countdown while the game is active. The first of the bot or the player
 * to finish sets the result. Bot disqualification or player death ends the match at once, and
 * OnGameEnd stops the bot, resets the room, push and mode settings, and records the outcome in
 * PlayerInfoKeeper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEventHandler : MonoBehaviour
{
    private List<SpecialEventData> specialEventsList;
    /// <summary>
    /// Set together with isGameFinished; whichever finish callback runs first fixes the result.
    /// </summary>
    private bool _isPlayerWon;
    private bool isGameFinished = false;

    private Character specialBot = null; 
    private AbilityHandler specialBotAbilityHandler = null;
    /// <summary>
    /// Seconds left until the bot's next lightning; at zero or below, the Update countdown stops.
    /// </summary>
    private float lightningRefreshTime;

    public bool isPlayerWon
    {
        get
        {
            return _isPlayerWon;
        }
    }

    private IEnumerator Start()
    {
        // Disabling stops Update only, so the coroutine still registers the handler and searches
        // for the bot.
        if (SettingsManager.Instance.gameModeSettings.gameMod != GameMode.BotEvent)
            this.enabled = false;

		GameManager.Instance.specialEventHandler = this;
        lightningRefreshTime = SettingsManager.Instance.abilitySettings.lightning.lightningBotRefreshTimeout;
        specialEventsList = SettingsManager.Instance.gameModeSettings.specialEventsList;

        GameManager.Instance.OnSpecialBotDisqualified += SpecialBotDisqualified;

        while (NetworkingBase.Instance == null)
            yield return null;

        while (NetworkingBase.Instance.me == null)
            yield return null;

        // If several characters are flagged as the special bot, the last one is kept; if none are,
        // specialBot stays null.
        foreach (PlayerInfo playerInfo in GameManager.Instance.usersHandler.usersLeaderBoard)
        {
            Character charComponent = playerInfo.GetComponent<Character>();
            if (charComponent != null && charComponent.isSpecialBot)
                specialBot = charComponent;
        }

        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent)
            setSpecialBotName();

        lightningRefreshTime = SettingsManager.Instance.abilitySettings.lightning.lightningBotRefreshTimeout;
        if (specialBot != null)
        {
            // The ability handler is taken from the bot's child object named AbilityHandler.
            specialBotAbilityHandler = specialBot.transform.Find("AbilityHandler").GetComponent<AbilityHandler>();
        }
	}

    private void setSpecialBotName()
    {
        // The current event index picks the opponent data; its avatar SKU serves as the
        // localization key, with a fixed fallback name.
        int index = PlayerInfoKeeper.currentSpecialEventCount;
        SpecialEventData data = SettingsManager.Instance.gameModeSettings.specialEventsList[index];
        string botName = "Event oponent";
        string localizedName;
        if (SettingsManager.Instance.language != null)
            if (SettingsManager.Instance.language.currentLanguage.TryGetValue(data.opponentAvatarSKU, out localizedName))
                botName = localizedName;
        specialBot.info.UserName = botName;
    }

    private void Update()
    {
        if(GameManager.Instance.gameState == GameManager.GameState.ActiveGame)
            if(lightningRefreshTime > 0)
            {
                lightningRefreshTime -= Time.deltaTime;
                if(lightningRefreshTime <= 0)
                {
                    UseLightning();
                }
            }

    }

    private void UseLightning()
    {
        specialBotAbilityHandler.AddAbility(AbilityType.Lighting);
        specialBotAbilityHandler.UseAbility(AbilityType.Lighting);
        // The next shot waits for the refresh timeout plus the lightning timer plus the attack
        // delay; for example, 10 + 3 + 1 = 14 seconds.
        lightningRefreshTime = SettingsManager.Instance.abilitySettings.lightning.lightningBotRefreshTimeout + SettingsManager.Instance.abilitySettings.lightning.timer + SettingsManager.Instance.abilitySettings.lightning.attackDelay;
    }

    /// <summary>
    /// Disqualifying the bot is an immediate player win: the local character goes idle, plays
    /// Victory, and the game ends without waiting for a finish.
    /// </summary>
    private void SpecialBotDisqualified()
    {
        isGameFinished = true;
        _isPlayerWon = true;
        Character myChar = NetworkingBase.Instance.me.GetComponent<Character>();
        myChar.state = Character.State.Idle;
        myChar.animator.SetBool("Victory", true);
        OnGameEnd();
    }

    /// <summary>
    /// Only records a loss if nothing was decided yet; OnGameEnd is not called here.
    /// </summary>
    public void OnBotFinished()
    {
        if (!isGameFinished)
        {
            isGameFinished = true;
            _isPlayerWon = false;
        }
    }

    public void OnCharacterFinished()
	{
        if(!isGameFinished)
        {
            isGameFinished = true;
            _isPlayerWon = true;
        }
	}

    /// <summary>
    /// Death overrides any result already recorded and ends the game immediately.
    /// </summary>
    public void OnCharacterDead()
    {
        isGameFinished = true;
        _isPlayerWon = false;
        OnGameEnd();
    }

    public void OnGameEnd()
    {
        IngameUIManager.Instance.ShowFinishPanel();

        specialBot.GetComponent<CharacterAI>().enabled = false;
        specialBot.enabled = false;

        // Room, push and game mode settings go back to normal so the next match is a regular one.
        SettingsManager.Instance.roomSettings.RestoreRoomCache();
        SettingsManager.Instance.pushSettings.PushType = PushTypeEnum.None;
        SettingsManager.Instance.gameModeSettings.gameMod = GameMode.Normal;

        // A win marks the current event index as won and closes the day's event; a loss keeps the
        // event active for another try.
        if (isPlayerWon)
        {
            PlayerInfoKeeper.SetDayWon(PlayerInfoKeeper.currentSpecialEventCount, true);
            PlayerInfoKeeper.IsCurrentDayEventActive = false;
        }else
            PlayerInfoKeeper.IsCurrentDayEventActive = true;

    }
}

/*
 * A race moves from WaitingForPlayers to Countdown, ActiveGame and Finished. HandleRoomReady runs
 * a countdown coroutine, then starts every character on the leaderboard and fires OnRoomIsReady.
 * Finish reports arrive per player, then as a final order that rewrites the leaderboard. Events
 * start as empty delegates, so they can be raised without null checks. Network traffic stamps
 * lastReceiveTime, and CheckDisconnectionByTimeOut compares it against the timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//The race of the current map: its state, its players and the events of its start and end.
public class GameManager : Singleton<GameManager>
{
    public enum GameState
    {
        WaitingForPlayers,
        Countdown,
        ActiveGame,
        Finished
    }

    public GameState gameState = GameState.WaitingForPlayers;
    /// <summary>
    /// Set when the local user finishes or when everyone has finished, independently of gameState.
    /// </summary>
    public bool isFinished;

    public CheckPointHandler checkpointHandler;
    public ObstacleHandler obstacleHandler;
    public SegmentHandler segmentHandler;
    public SpecialEventHandler specialEventHandler;
    public UsersHandler usersHandler = new UsersHandler();

    public Action OnStartCountdown = delegate { };
    public Action OnRoomIsReady = delegate { };
    public Action OnUserFinished = delegate { };
    public Action<PlayerInfo> OnSomeoneFinished = delegate { };
    public Action OnAllUsersAreFinished = delegate { };
    public Action OnPlayerDisqualified = delegate { };
    public Action OnSpecialBotDisqualified = delegate { };

    [SerializeField]
    private float startCountdownSeconds = 3f;
    [SerializeField]
    private float disconnectionTimeOut = 10f;

    private float lastReceiveTime;
    private bool isLeft;

    /// <summary>
    /// A special event counts only when its handler exists and is enabled; it then takes over the
    /// finish, death and end handling.
    /// </summary>
    private bool isBotEvent
    {
        get { return specialEventHandler != null && specialEventHandler.enabled; }
    }

    private void Awake()
    {
        lastReceiveTime = Time.time;
        // Resets any tutorial input that an earlier scene left behind.
        InputController.current = new InputController();
    }

    public void HandleRoomReady()
    {
        StartCoroutine(StartRace());
    }

    private IEnumerator StartRace()
    {
        gameState = GameState.Countdown;
        OnStartCountdown();
        yield return new WaitForSeconds(startCountdownSeconds);

        gameState = GameState.ActiveGame;
        foreach (PlayerInfo info in usersHandler.usersLeaderBoard)
        {
            Character character = info.GetComponent<Character>();
            if (character != null)
            {
                character.StartRunning();
            }
        }
        // Only the local player's character gets the start boost, and only if the countdown UI
        // ended in the green zone.
        if (IngameUIManager.Instance.currentBoostZone == CharacterSettings.StartBoostZones.Green)
        {
            NetworkingBase.Instance.me.GetComponent<Character>().BoostCharacter();
        }
        OnRoomIsReady();
    }

    public void HandleUserFinished()
    {
        isFinished = true;
        // Marks the local player through the overload, which also sets the position.
        HandleUserFinished(NetworkingBase.Instance.me.GetComponent<PlayerInfo>());
        if (isBotEvent)
        {
            specialEventHandler.OnCharacterFinished();
        }
        OnUserFinished();
    }

    public void HandleUserFinished(PlayerInfo info)
    {
        // Duplicate finish reports are ignored, so the first report fixes the position.
        if (info.IsFinished)
        {
            return;
        }
        info.IsFinished = true;
        // Counts the finished players, this one included: the third to finish gets position 3.
        info.position = usersHandler.usersLeaderBoard.FindAll(user => user.IsFinished).Count;
        if (info.UserId != NetworkingBase.Instance.me.id)
        {
            OnSomeoneFinished(info);
        }
    }

    public void HandleAllUsersAreFinished(List<PlayerInfo> order)
    {
        List<PlayerInfo> leaderBoard = usersHandler.usersLeaderBoard;
        // Walking backwards and inserting at index 0 puts order at the front in its own sequence.
        // Order [A,B] on board [C,A,B] gives [B,C,A] and then [A,B,C]; the other players keep
        // their relative order after them.
        for (int i = order.Count - 1; i >= 0; i--)
        {
            leaderBoard.Remove(order[i]);
            leaderBoard.Insert(0, order[i]);
            order[i].IsFinished = true;
        }
        usersHandler.UpdatePositions();

        isFinished = true;
        gameState = GameState.Finished;
        OnAllUsersAreFinished();

        if (isBotEvent)
        {
            specialEventHandler.OnGameEnd();
        }
        else
        {
            IngameUIManager.Instance.ShowFinishPanel();
        }
    }

    public void DisqualifyPlayer(int userId)
    {
        PlayerInfo info = usersHandler.FindPlayer(userId);
        if (info == null)
        {
            return;
        }
        info.IsPlayerDisqualified = true;
        // A disqualified player takes the last position, the leaderboard size, without being moved
        // in the list.
        info.position = usersHandler.usersLeaderBoard.Count;
        if (userId == NetworkingBase.Instance.me.id && isBotEvent)
        {
            specialEventHandler.OnCharacterDead();
        }
    }

    public void Leave()
    {
        // Keeps LeaveRoom from being sent twice.
        if (isLeft)
        {
            return;
        }
        isLeft = true;
        gameState = GameState.Finished;
        NetworkingBase.Instance.LeaveRoom();
    }

    public void SetLastReceiveTime()
    {
        lastReceiveTime = Time.time;
    }

    public bool CheckDisconnectionByTimeOut()
    {
        // Never reports a timeout once finished. With a timeout of 10 and the last receive at 5,
        // it turns true after time 15.
        return gameState != GameState.Finished && Time.time - lastReceiveTime > disconnectionTimeOut;
    }
}

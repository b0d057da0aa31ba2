/*
 * Moves finished players onto podium spots and shows the matching boxes, driven by GameManager
 * events subscribed in Start. When the room is ready, it records each networked player's transform
 * by user id. When one player finishes, that player is moved to the place for their position. When
 * all have finished, it walks the leaderboard and, for each finished player who is not
 * disqualified, disables their Character, shows a box, plays a Victory or Loose animation and
 * moves the model. None of this placement runs in BotEvent mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinishPlacer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] places;
    
    [SerializeField]
    private GameObject[] boxes;

    [SerializeField]
    private List<Transform> models;
    /// <summary>
    /// <UserId. PlayerModel/>
    /// </summary>
    [SerializeField]
    private Dictionary<int, Transform> usersModels = new Dictionary<int, Transform>();

    private GameMode gameMod;
    private bool isFinished;

	void Start ()
    {
        Singleton<GameManager>.Instance.OnUserFinished += OnFinish;
        Singleton<GameManager>.Instance.OnRoomIsReady += OnGameStarted;
        Singleton<GameManager>.Instance.OnSomeoneFinished += OnSomeoneFinished;
       
        Singleton<GameManager>.Instance.OnAllUsersAreFinished += OnAllIsFinished;
        gameMod = Singleton<SettingsManager>.Instance.gameModeSettings.gameMod;
    }

    private void OnGameStarted()
    {
        foreach(var pair in Camera.main.GetComponent<NetworkOperaionsHandler>().players)
        {
            // Duplicate user ids are skipped, so a repeated ready event does not add a model
            // twice.
            if(!usersModels.ContainsKey(pair.Key))
            {
                usersModels.Add(pair.Key, pair.Value.transform);
                models.Add(pair.Value.transform);
            }
        }
    }

    private void OnAllIsFinished()
    {
        isFinished = true;
        //dont needed for botEvent
        if (gameMod == GameMode.BotEvent)
            return;

        for (int i = 0; i < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count; i++)
        {
            PlayerInfo info = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i];
            if (info.IsFinished && !info.IsPlayerDisqualified)
            {
                if (info.GetComponent<Character>() != null)
                    info.GetComponent<Character>().enabled = false;

                // The leaderboard index picks both the box and the place, so i = 0 uses boxes[0]
                // and places[0]; ranks beyond the box count get no box.
                if (i < boxes.Length )
                    boxes[i].SetActive(true);
                
                if(usersModels.ContainsKey(info.UserId))
                {
                    // The animated avatar is taken as the first child of the model's ModelView
                    // child.
                    Transform avatar = usersModels[info.UserId].Find("ModelView").GetChild(0);
                    Animator animator = avatar.GetComponent<Animator>();

                    if (info.position == 1)
                        animator.SetBool("Victory",true);
                    else
                        animator.SetBool("Loose",true);

                    usersModels[info.UserId].position = places[i].transform.position;
                }
            }
        }
    }

    private void Update()
    {

        // Once isFinished is set, placement reruns every frame outside BotEvent mode, which keeps
        // the models held at their places.
        if (isFinished && gameMod != GameMode.BotEvent)
        {
            OnAllIsFinished();
        }
    }

    private void OnSomeoneFinished(PlayerInfo info)
    {
        if (Singleton<SettingsManager>.Instance.gameModeSettings.gameMod == GameMode.BotEvent)
            return;
        
        if (!info.IsPlayerDisqualified && info.IsFinished)
        {
            if (info.GetComponent<Character>() != null)
                info.GetComponent<Character>().enabled = false;

            // info.position starts at 1: position 2 shows boxes[1], and only when there are at
            // least two boxes.
            if (boxes.Length >= info.position)
                boxes[info.position - 1].SetActive(true);

            info.transform.position = places[info.position-1].transform.position;
        }
    }
    
    private void OnFinish()
    {
        // The local player's own finish takes the same path, using the info from its Character.
        OnSomeoneFinished(Singleton<NetworkingBase>.Instance.me.GetComponent<Character>().info);
    }
}

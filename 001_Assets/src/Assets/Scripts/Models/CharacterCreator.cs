/*
 * Spawns networked character objects at the scene's spawn point and registers them. The local
 * player, players from a cached list and newly joined players each get a NetworkView from the
 * character prefab, with its id and PlayerInfo set. Each is added to the shared players
 * dictionary, taken from the main camera's NetworkOperaionsHandler, and registered with the
 * GameManager's users handler. Players from the cached list also have their avatar and ability
 * levels replayed. Start must run before any Create call, because it fetches the dictionary and
 * the spawn position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class CharacterCreator : MonoBehaviour
{
    private Dictionary<int, NetworkView> players;
    private Vector3 spawnPointPosition;

    // Use this for initialization
    void Start ()
    {
        players = Camera.main.GetComponent<NetworkOperaionsHandler>().players;
        var spawnPoint = FindObjectOfType<SpawnPoint>();
        // Without a SpawnPoint, characters spawn at the world origin.
        spawnPointPosition = spawnPoint ? spawnPoint.transform.position : Vector3.zero;
    }

    public void CreateMyCharacter(int userId, string userName)
    {
        var view = CreateCharacter(userId, userName);
        view.IsMine = true;
        var playerInfo = view.GetComponent<PlayerInfo>();
        playerInfo.currentAvatar = PlayerInfoKeeper.avatarId;
        // Dictionary.Add throws on a duplicate id, so each user can be created only once.
        players.Add(userId, view);
        Singleton<GameManager>.Instance.usersHandler.AddPlayer(playerInfo);
    }

    /// <summary>
    /// Keys are user ids, and each value is a parameter dictionary that is read for the user name,
    /// model id and ability data.
    /// </summary>
    public void CreateNeutralCharacters(Dictionary<byte, object> userIdList)
    {
        foreach (KeyValuePair<byte, object> player in userIdList)
        {
            int idEnemy = Convert.ToInt32(player.Key);
            var playerCache = player.Value as Dictionary<byte, object>;
            var nickname = (string) playerCache[(byte) ParameterCode.UserName];

            var view = CreateCharacter(idEnemy, nickname);
            // The view must be added before RunCachedAbilities, which looks it up by id.
            players.Add(idEnemy, view);
            RunCachedAbilities(idEnemy, playerCache);
            
            PlayerInfo playerInfo = view.GetComponent<PlayerInfo>();
            Singleton<GameManager>.Instance.usersHandler.AddPlayer(playerInfo);
        }
    }

    public void CreateOtherCharacter(Dictionary<byte, object> parameters)
    {
        int idEnemy = Convert.ToInt32(parameters[(byte) ParameterCode.UserID]);
        string nikname = Convert.ToString(parameters[(byte) ParameterCode.UserName]);
        int enemyAvatarId = Convert.ToInt32(parameters[(byte) ParameterCode.ModelID]);

        var view = CreateCharacter(idEnemy, nikname);
        view.transform.Find("ModelView").GetComponent<ModelView>().SetAvatar(enemyAvatarId);
        players.Add(idEnemy, view);

        PlayerInfo playerInfo = view.GetComponent<PlayerInfo>();
        Singleton<GameManager>.Instance.usersHandler.AddPlayer(playerInfo);
    }

    /// <summary>
    /// Uses the special bot prefab, and its own view id becomes the user id. The bot is not put
    /// into the players dictionary.
    /// </summary>
    public void CreateSpecialBot(string userName)
    {
        var view = Instantiate(Singleton<SettingsManager>.Instance.resources.specialBot, spawnPointPosition, Quaternion.identity)
            .GetComponent<NetworkView>();

        var playerInfo = view.gameObject.AddComponent<PlayerInfo>();
        playerInfo.UserName = userName;
        playerInfo.UserId = view.id;

        Singleton<GameManager>.Instance.usersHandler.AddPlayer(playerInfo);
    }

    /// <summary>
    /// For every listener that is an AbilityView, this sets the cached avatar, logs the cache and
    /// replays each ability's levels in order. Example: levels [1, 2] for one type give two
    /// ReceiveStartEvent calls, first with 1 and then with 2.
    /// </summary>
    private void RunCachedAbilities(int userId, Dictionary<byte, object> playerCache)
    {
        for (int i = 0; i < players[userId].listeners.Length; i++)
        {
            GameLogger.WriteLog(string.Format("userId: {0}", userId));
            if (players[userId].listeners[i] is AbilityView)
            {
                var avatarId = Convert.ToInt32(playerCache[(byte)ParameterCode.ModelID]);
                players[userId].transform.Find("ModelView").GetComponent<ModelView>().SetAvatar(avatarId);

                foreach (var k in playerCache)
                {
                    GameLogger.WriteLog(string.Format("K: {0} V: {1}", k.Key, k.Value));
                }

                var abilityContainer = playerCache[(byte)ParameterCode.AbilityData] as Dictionary<byte, object>;
                foreach (var ability in abilityContainer)
                {
                    var type = (AbilityType)ability.Key;
                    var abilityLevels = ability.Value as int[];
                    foreach (var level in abilityLevels)
                    {
                        (players[userId].listeners[i] as AbilityView).ReceiveStartEvent(type, level);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The spawn step shared by the player methods: the prefab at the spawn point, the network id
    /// and a new PlayerInfo. The caller decides ownership, avatar and registration.
    /// </summary>
    private NetworkView CreateCharacter(int userId, string userName)
    {
        var view = Instantiate(Singleton<SettingsManager>.Instance.resources.characterPrefab, spawnPointPosition, Quaternion.identity)
            .GetComponent<NetworkView>();

        view.id = userId;

        var characterInfo = view.gameObject.AddComponent<PlayerInfo>();
        characterInfo.UserName = userName;
        characterInfo.UserId = userId;

        return view;
    }
}

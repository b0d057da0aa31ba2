/*
 * Draws a horizontal race-progress strip with one icon per leaderboard entry, placed by distance
 * along the track, and a marker at each segment position. Start waits for the local networked
 * player, measures the usable width, places the segment markers once and then subscribes to player
 * removal. LateUpdate calls CreateMap every frame, which runs SetIcon for each leaderboard entry
 * to create any missing icon and ease existing ones toward their spot. playersImages and userIcons
 * hold the same icons, the list searched by PlayerInfo or id and the dictionary keyed by user id,
 * and OnPlayerRemoved takes an icon out of both. The local player's icon is blue and is kept drawn
 * on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UsersProgressMapView : MonoBehaviour {
    [SerializeField]
    private UserMapIconView usersImageSample;
    private List<UserMapIconView> playersImages = new List<UserMapIconView>();
    private float maximalWidth;
    private Character myChar;
    private Dictionary<int, UserMapIconView> userIcons;
    [SerializeField]
    private float interpolationValue;
    private Transform UserminiMapIcon;
    [SerializeField]
    private Image segmentImageBase;
    private float playerIconWidth = 20f;
    private void Awake() {
        // Copies the in-game UI root's scale onto the segment template before Start clones it, so
        // every marker shares that scale.
        segmentImageBase.GetComponent<RectTransform>().localScale = Singleton<IngameUIManager>.Instance.GetComponent<RectTransform>().localScale;
        userIcons = new Dictionary<int, UserMapIconView>();
    }

    private IEnumerator Start() {
        while (Singleton<NetworkingBase>.Instance == null) yield return null;
        while (Singleton<NetworkingBase>.Instance.me == null) yield return null;

        myChar = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
        // One icon width is reserved so an icon at the full track distance still fits inside the
        // strip.
        maximalWidth = GetComponent<RectTransform>().rect.width - playerIconWidth;
        if (Singleton<GameManager>.Instance.segmentHandler != null) {
            List<int> segmentsPositions = Singleton<GameManager>.Instance.segmentHandler.GetSegmentsPositions();
            foreach (int pos in segmentsPositions) {
                Image image = Instantiate<Image>(segmentImageBase, transform);
                // Example: a strip 420 wide gives maximalWidth 400, and a segment at 250 on a
                // 1000-long track gives 400 × 0.25 − 10 = 90.
                float point = maximalWidth * ((float)pos / (float)myChar.trackLenght) - playerIconWidth / 2;

                // Shifting by −maximalWidth puts x at −310 for the example above, so positions run
                // from −410 at the start to −10 at the finish, relative to this transform's pivot.
                Vector3 segmentPosition = new Vector3(point - maximalWidth, 0, 0);
                RectTransform segmentRect = image.GetComponent<RectTransform>();
                segmentRect.localPosition = segmentPosition;
            }
        }
        Singleton<GameManager>.Instance.usersHandler.OnPlayerRemoved += OnPlayerRemoved;
    }

    private void OnPlayerRemoved(PlayerInfo info) {
        // This matches on the PlayerInfo reference, while SetIcon matches on UserId.
        Predicate<UserMapIconView> predicate = (UserMapIconView user) => { return user.userInfo == info; };

        UserMapIconView userImage = playersImages.Find(predicate);
        playersImages.Remove(userImage);
        userIcons.Remove(info.UserId);
        Destroy(userImage.gameObject);
    }

    private void LateUpdate() {
        CreateMap();
    }

    /// <summary>
    /// Returns until the network singleton and the local player exist, because Start may still be
    /// waiting for them.
    /// </summary>
    private void CreateMap() {
        if (Singleton<NetworkingBase>.Instance == null) {
            return;
        }
        if (Singleton<NetworkingBase>.Instance.me == null) {
            return;
        }

        var leaderBoard = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard;
        // me is the local player's leaderboard entry, used as the distance other players are
        // compared with.
        PlayerInfo me = leaderBoard.Find((user) => {
            return user.UserId == Singleton<NetworkingBase>.Instance.me.id;
        });
        foreach (PlayerInfo info in leaderBoard) {
            if (info.UserId == Singleton<NetworkingBase>.Instance.me.id) {
                SetMyIcon(UserMapIconView.UserSpriteMapIcon.Blue, info);
                continue;
            }
            // Other players get the red icon whether they are ahead or behind.
            if (info.UserDistance < me.UserDistance) {
                SetIcon(UserMapIconView.UserSpriteMapIcon.Red, info);
            }
            if (info.UserDistance >= me.UserDistance) {
                SetIcon(UserMapIconView.UserSpriteMapIcon.Red, info);
            }
        }
        if (UserminiMapIcon != null) {
            // Moving the local icon to the end of the sibling list makes Unity UI draw it over the
            // others.
            UserminiMapIcon.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Routes a chat line to the icon of the player with that name, whose first child must hold a
    /// MessageView. Nothing happens if the name isn't on the leaderboard or that player has no icon
    /// yet.
    /// </summary>
    public void OnMessageRecieved(string userName, string message) {
        var leaderBoard = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard;
        PlayerInfo sender = leaderBoard.Find((user) => {
            return user.UserName == userName;
        });
        if (sender == null)
            return;
        int userId = sender.UserId;

        if (userIcons.ContainsKey(userId)) {
            Transform messageView = userIcons[userId].transform.GetChild(0);
            MessageView msg = messageView.GetComponent<MessageView>();
            msg.OnMessageRecieved(userName, message);
        }
    }

    private void SetMyIcon(UserMapIconView.UserSpriteMapIcon color, PlayerInfo info) {
        // Overwrites the entry's distance with the local character's, so the blue icon follows the
        // local character's own movement.
        info.UserDistance = myChar.currentDistance;
        SetIcon(color, info);
    }
    private void SetIcon(UserMapIconView.UserSpriteMapIcon color, PlayerInfo info) {
        Predicate<UserMapIconView> predicate = (UserMapIconView user) => { return user.userInfo.UserId == info.UserId; };
        // An icon is created only the first time a user id is seen; after that, calls just update
        // its sprite and position.
        if (!playersImages.Exists(predicate)) {
            UserMapIconView imgUser = Instantiate<UserMapIconView>(usersImageSample);
            imgUser.transform.SetParent(transform);
            imgUser.userInfo = info;
            playersImages.Add(imgUser);

            while (userIcons.ContainsKey(info.UserId)) info.UserName = info.UserName + " ";
            userIcons.Add(info.UserId, imgUser);

            if (color == UserMapIconView.UserSpriteMapIcon.Blue) {
                // Stores the blue icon so CreateMap can bring it to the front.
                UserminiMapIcon = imgUser.transform;
            }
        }
        UserMapIconView playerImg = playersImages.Find(predicate);
        playerImg.SetSprite(color);
        // This uses the same formula as the segment markers, and y sits half an icon height below
        // the centre line.
        float point = maximalWidth * ((float)info.UserDistance / (float)myChar.trackLenght) - playerIconWidth / 2;
        float playerIconHeight = playerImg.GetComponent<RectTransform>().rect.height / 2;
        Vector3 pos = new Vector3(point - maximalWidth, -playerIconHeight, 0);
        RectTransform imageRect = playerImg.GetComponent<RectTransform>();
        // Lerp covers only interpolationValue of the remaining gap each frame: with 0.1 and a
        // 50-unit gap, the icon moves 5 this frame and 4.5 the next, while a value of 1 snaps it
        // into place.
        imageRect.localPosition = Vector3.Lerp(imageRect.localPosition, pos, interpolationValue);
    }
}

/*
 * Fills the end-of-race results panel from the shared leaderboard and shows chat bubbles on it.
 * InitLeaderBoard must run first: it takes the leaderboard list and fills one place slot per
 * entry. ShowChatMessage then finds the sender's slot by user id within that same list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishPanel : MonoBehaviour {
    [SerializeField]
    private List <Image> charsPlacedImages;
    [SerializeField]
    private GameObject ChatPannel;
    [SerializeField]
    private Sprite myPlaceImage;
    public List <PlayerInfo> leaderBoard = new List <PlayerInfo> ();

    public void InitLeaderBoard () {
        // This keeps a reference to the handler's list rather than a copy, so later changes to it
        // are seen by ShowChatMessage.
        leaderBoard = Singleton <GameManager>.Instance.usersHandler.usersLeaderBoard;
        // Index i drives slot i and reward i, so charsPlacedImages and both reward lists need at
        // least as many entries as the leaderboard, and null entries leave their slot untouched.
        for (var i = 0; i < leaderBoard.Count; i++) {
            if (leaderBoard [i] == null)
                continue;
            if (leaderBoard [i].UserId == Singleton <NetworkingBase>.Instance.me.id && myPlaceImage != null) {
                charsPlacedImages [i].sprite = myPlaceImage;
            }

            int charId = leaderBoard [i].currentAvatar;
            string name = leaderBoard [i].UserName;
            // A disqualified or unfinished player gets 0 score and 0 coins; anyone else gets the
            // reward for place i, such as scoreRewards[0] for first place.
            int score = leaderBoard [i].IsPlayerDisqualified || !leaderBoard [i].IsFinished ? 0 :Singleton<SettingsManager>.Instance.roomSettings.scoreRewards [i];
            int coins = leaderBoard [i].IsPlayerDisqualified || !leaderBoard [i].IsFinished ? 0 : Singleton<SettingsManager>.Instance.roomSettings.coinsRewards [i];

            charsPlacedImages [i].gameObject.SetActive (true);
            // Slot children are found by name: UserName, Score, Text for the coins, and Comment
            // for chat.
            charsPlacedImages [i].transform.Find ("UserName").GetComponent <Text> ().text = name;
            charsPlacedImages [i].transform.Find ("Score").GetComponent <Text> ().text = "" + score;
            charsPlacedImages [i].transform.Find ("Text").GetComponent <Text> ().text = "" + coins;
        }
    }

    public void ShowFinalMenu()
    {
    }

    public void ShowChatMessage (string userName, string message, int userId) {
        for (int u = 0; u < leaderBoard.Count; u++) {
            if (leaderBoard [u] != null && leaderBoard [u].UserId == userId) {
                MessageView view = charsPlacedImages[u].transform.Find("Comment").GetComponent<MessageView>();
                view.OnMessageRecieved(message);
            }
        }
    }
}

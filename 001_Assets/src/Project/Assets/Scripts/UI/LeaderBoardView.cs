/*
 * On each physics step, rebuilds the race order text from the users handler's leaderboard, one
 * "position. name" line per player. An empty list gives an empty text.
 */
using UnityEngine;
using UnityEngine.UI;

// The race order during the game.
public class LeaderBoardView : MonoBehaviour
{
    [SerializeField]
    private Text leaderBoardText;

    private void FixedUpdate()
    {
        string text = string.Empty;

        foreach (PlayerInfo player in GameManager.Instance.usersHandler.usersLeaderBoard)
        {
            text += player.position + ". " + player.UserName + "\n";
        }

        leaderBoardText.text = text;
    }
}

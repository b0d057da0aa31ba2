/*
 * After ShowPoints is called, rewrites the text every LateUpdate with one line per leaderboard
 * entry, such as "1.Runner - 30" for position 1, name Runner and 30 points.
 */
using UnityEngine;
using UnityEngine.UI;

internal class SegmentEndView : MonoBehaviour
{
    [SerializeField]
    private Text usersField;
    private bool showPoints;

    public void ShowPoints ()
    {
        showPoints = true;
    }

    private void LateUpdate()
    {
        if (showPoints)
        {
            var users = "";
            foreach (var user in Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard)
            {
                users += $"{user.position}.{user.UserName} - {user.points}\n";
            }

            usersField.text = users;
        }
    }
}

/*
 * Sets up the result window in Start from the special event outcome: the YouWon or YouLost label
 * key, with PanSprites[0] for a win or PanSprites[1] for a loss, so the list needs two sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardsWindow : MonoBehaviour {

    [SerializeField]
    private TextController winLoseText;
    [SerializeField]
    private List<Sprite> PanSprites;
    [SerializeField]
    private Image MainPannel;

    // Use this for initialization
    void Start () {
        if (Singleton<GameManager>.Instance.specialEventHandler.isPlayerWon)
        {
            winLoseText.ChangeLableName("YouWon");
            MainPannel.sprite = PanSprites[0];
        }
        else
        {
            winLoseText.ChangeLableName("YouLost");
            MainPannel.sprite = PanSprites[1];
        }
    }
}

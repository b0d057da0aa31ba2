/*
 * Each frame shows the name from the PlayerInfo on or above the camera's spectated player, and
 * leaves the text unchanged when there is no target or no PlayerInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentSpectatorCharName : MonoBehaviour {
    Text charName;

    public void Start(){
        charName = GetComponent<Text>();        
    }

    void Update () {
        var target = Camera.main.GetComponent<SingleCamera>().spectatorModePlayer;
        if (target != null){
            var info = target.GetComponentInParent<PlayerInfo>();
            if (info != null)
                charName.text = info.UserName;
        }
	}
}

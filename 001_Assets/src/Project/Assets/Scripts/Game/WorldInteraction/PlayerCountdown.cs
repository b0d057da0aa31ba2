/*
 * Subscribes to GameManager's start countdown in Start and, when it fires, activates the child
 * object named Princess.
 */
using UnityEngine;

public class StartCountdown : MonoBehaviour {
   
    //Happens before the game starts
	void Start () {
        Singleton<GameManager>.Instance.OnStartCountdown += RunStartAnimation;

    }
	
    public void RunStartAnimation()
    {
        transform.Find("Princess").gameObject.SetActive(true);
    }
}

/*
 * When a Player-tagged collider enters, stops that character, fires the named tutorial event,
 * shows the optional animation and removes this component, so it fires only once.
 */
using UnityEngine;

public class TutorialEventActivator : MonoBehaviour {

    [SerializeField]
    private GameObject animation;

    [SerializeField]
    private string eventName = string.Empty;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<Character>().StopRunning();
            TutorialManager.Instance.ActivateEvent(eventName);
            if (animation != null)
                animation.SetActive(true);
            Destroy(this);
        }
            
    }
}

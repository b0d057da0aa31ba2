/*
 * On the first Player entry, flips the shared sprint-zone flag and removes this component, so each
 * zone toggles the flag once.
 */
using UnityEngine;

public class TutorialSprintZoneDetector : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            TutorialSprintHolderScript.isInSprintZone = !TutorialSprintHolderScript.isInSprintZone;
            Destroy(this);
        }
    }

}

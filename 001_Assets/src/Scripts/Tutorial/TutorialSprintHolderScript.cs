/*
 * While the shared static zone flag is set, any physics step where the local character is moving
 * without sprint input stops it and fires the Sprint tutorial step.
 */
using UnityEngine;

public class TutorialSprintHolderScript : MonoBehaviour
{
    public static bool isInSprintZone;

    private void FixedUpdate()
    {
        if (isInSprintZone)
        {
            if (!InputController.current.isSprint && NetworkingBase.Instance.me.GetComponent<Character>().state != Character.State.Idle)
            {
                NetworkingBase.Instance.me.GetComponent<Character>().StopRunning();
                TutorialManager.Instance.ActivateEvent("Sprint");
            }
        }
    }
}

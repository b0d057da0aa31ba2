/*
 * Once StartTrigger is called, waits triggerTime seconds, then reports a buttonType release to
 * MobileInputManager and hides the optional UI object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialButtonUpTimeTrigger : MonoBehaviour
{
    [SerializeField]
    private float triggerTime;

    [SerializeField]
    private ButtonsEnum buttonType;

    [SerializeField]
    private GameObject UIGameObjectToDisable;

    private void Start ()
    {
		
	}
	
	public void StartTrigger ()
    {
        // Each call starts its own coroutine, so repeated calls send repeated releases.
        this.StartCoroutine(TimeTrigger());
	}

    private IEnumerator TimeTrigger()
    {
        yield return new WaitForSeconds(triggerTime);
        MobileInputManager.OnButtonUpAction(buttonType);
        if(UIGameObjectToDisable != null)
            UIGameObjectToDisable.SetActive(false);
    }
}

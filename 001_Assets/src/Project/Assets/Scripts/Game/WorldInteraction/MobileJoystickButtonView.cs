/*
 * Adds press feedback to the mobile button: its first child is shown while held and hidden on
 * release, so one child must exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MobileJoystickButtonView : MobileButtonView
{
    public override void OnButtonDown()
    {
        base.OnButtonDown();
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public override void OnButtonUp()
    {
        base.OnButtonUp();
        transform.GetChild(0).gameObject.SetActive(false);
    }
}

/*
 * Forwards press and release of a UI button to MobileInputManager's static handlers, tagged with
 * the button type set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MobileButtonView : MonoBehaviour
{
    [SerializeField]
    ButtonsEnum buttonType;

    public virtual void OnButtonUp()
    {
        MobileInputManager.OnButtonUpAction(buttonType);
    }

    public virtual void OnButtonDown()
    {
        MobileInputManager.OnButtonDownAction(buttonType);
    }
}

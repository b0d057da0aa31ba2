/*
 * Each action is a property that is true when its key or the matching on-screen button is pressed.
 * Game code reads InputController.current. EnableTutorialInput swaps in a subclass that masks
 * left, right and tackle, and GameManager.Awake puts back a plain controller.
 */
using UnityEngine;

//Player input: the keyboard (standalone) or the on-screen buttons (MobileInputManager).
public class InputController
{
    /// <summary>
    /// Gameplay reads this shared instance; it is replaced, never changed in place, when the input
    /// rules change.
    /// </summary>
    public static InputController current = new InputController();

    public virtual bool isDirectionLeft
    {
        get { return Input.GetKey(KeyCode.LeftArrow) || MobileInputManager.IsPressed(ButtonsEnum.Left); }
    }

    public virtual bool isDirectionRight
    {
        get { return Input.GetKey(KeyCode.RightArrow) || MobileInputManager.IsPressed(ButtonsEnum.Right); }
    }

    public virtual bool isJump
    {
        // Jump and the ability key use GetKeyDown, so holding the key fires only on the first
        // frame, whereas the buttons use IsPressed for every action.
        get { return Input.GetKeyDown(KeyCode.Space) || MobileInputManager.IsPressed(ButtonsEnum.Jump); }
    }

    public virtual bool isTackle
    {
        get { return Input.GetKey(KeyCode.DownArrow) || MobileInputManager.IsPressed(ButtonsEnum.Tackle); }
    }

    /// <summary>
    /// Sprint and the ability are not virtual, so the tutorial subclass cannot block them.
    /// </summary>
    public bool isSprint
    {
        get { return Input.GetKey(KeyCode.LeftShift) || MobileInputManager.IsPressed(ButtonsEnum.Sprint); }
    }

    public bool IsUseUltimativeAbility
    {
        get { return Input.GetKeyDown(KeyCode.E) || MobileInputManager.IsPressed(ButtonsEnum.Ability); }
    }

    public static void EnableTutorialInput()
    {
        // Stays in force until something assigns current again, as GameManager.Awake does.
        current = new TutorialInputController();
    }

    //In the tutorial a swipe counts only when the current step allows it.
    private class TutorialInputController : InputController
    {
        public override bool isDirectionLeft
        {
            get { return base.isDirectionLeft && TutorialManager.Instance.swipeLeftAllowed; }
        }

        public override bool isDirectionRight
        {
            get { return base.isDirectionRight && TutorialManager.Instance.swipeRightAllowed; }
        }

        public override bool isTackle
        {
            get { return base.isTackle && TutorialManager.Instance.swipeDownAllowed; }
        }
    }
}

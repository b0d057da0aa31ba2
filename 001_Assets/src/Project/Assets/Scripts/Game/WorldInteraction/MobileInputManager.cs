/*
 * Records which on-screen buttons are held in one static list that all callers share. A down event
 * adds a button at most once, an up event removes it, and IsPressed checks whether it is in the
 * list.
 */
using System.Collections.Generic;

//Keeps the on-screen buttons that are held down; InputController reads them.
public static class MobileInputManager
{
    private static readonly List<ButtonsEnum> pressedButtons = new List<ButtonsEnum>();

    public static void OnButtonDownAction(ButtonsEnum button)
    {
        if (!pressedButtons.Contains(button))
        {
            pressedButtons.Add(button);
        }
    }

    public static void OnButtonUpAction(ButtonsEnum button)
    {
        pressedButtons.Remove(button);
    }

    public static bool IsPressed(ButtonsEnum button)
    {
        return pressedButtons.Contains(button);
    }
}

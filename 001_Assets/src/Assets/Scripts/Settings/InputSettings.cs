/*
 * Inspector-set component choosing one InputType for standalone builds and one for mobile.
 */
using UnityEngine;

public class InputSettings : MonoBehaviour 
{
	public enum InputType
	{
		Keyboard,
		Joystick,
		Swipe,

		TutorialSwipe
	}

	public InputType standaloneInputType;
	public InputType mobileInputType;
}

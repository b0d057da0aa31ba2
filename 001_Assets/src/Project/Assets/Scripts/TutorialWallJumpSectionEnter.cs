/*
 * The first Player that enters the trigger flips the shared zone flag, and this component then
 * removes itself.
 */
using UnityEngine;

public class TutorialWallJumpSectionEnter : MonoBehaviour
{
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == ("Player"))
		{
			TutorialWallDetector.inZone = ! TutorialWallDetector.inZone;
			Destroy(this);
		}
	}
}

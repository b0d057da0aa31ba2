/*
 * Waits for the player to do the swipe or tackle chosen in currentSwipeState. It then starts the
 * local character running and clears the tutorial, and after a delay hides the hint animation and
 * deactivates itself. A flag set by the coroutine keeps FixedUpdate from starting it a second
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSwipeDetector : MonoBehaviour
{
	[SerializeField]
	private GameObject animation;

	[SerializeField]
	private SwipeState currentSwipeState;

	public enum SwipeState
	{
		Tackle,
		Left,
		Right
	};

    [SerializeField]
    private float timeAnimationDisable;

	private bool isCoroutineStarted;

	void FixedUpdate()
    {
		if (isCoroutineStarted)
			return;
		switch (currentSwipeState)
        {
			case SwipeState.Tackle:
				if (InputController.current.isTackle) 
				{
					StartCoroutine(waitFrame());
				}
				break;
			case SwipeState.Left:
				if (InputController.current.isDirectionLeft) 
				{
					StartCoroutine(waitFrame());
				}
				break;
			case SwipeState.Right:
				if (InputController.current.isDirectionRight) 
				{
					StartCoroutine(waitFrame());
				}
				break;
				default:
				break;
        }
    }

	IEnumerator waitFrame() 
	{
		isCoroutineStarted = true;
		NetworkingBase.Instance.me.GetComponent<Character>().StartRunning();

        float startTime = Time.time;
        // Waits until tackle and both directions are released, but no longer than 0.25 seconds, so
        // a held input cannot stall the tutorial.
        float exitTimeout = 0.25f;

		while (InputController.current.isDirectionLeft || InputController.current.isDirectionRight || InputController.current.isTackle) 
		{
			if (Time.time - startTime >= exitTimeout)
			{
				break;
			}
			else
			{
				yield return null;
			}
		}
		TutorialManager.Instance.Clear();
        yield return new WaitForSeconds(timeAnimationDisable);
        if(animation != null)
	        animation.SetActive(false);
		isCoroutineStarted = false;
		// Deactivating the object is the last step, and it stops FixedUpdate from polling again.
		this.gameObject.SetActive(false);
	}
}

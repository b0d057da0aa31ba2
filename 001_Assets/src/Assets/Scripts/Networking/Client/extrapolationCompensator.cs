/*
 * After movement each frame, pushes the object out of nearby surfaces below, to the right and to
 * the left, ignoring the Player layer. Each time it moves the object, it resets TransformView
 * extrapolation.
 */
using UnityEngine;

public class ExtrapolationCompensator : MonoBehaviour
{
	public float compensationDistance = 0.5f;
	private void LateUpdate()
	{
		int layerMask = ~(1 << LayerMask.NameToLayer("Player"));

		RaycastHit hit;
		if (Physics.Raycast(transform.position, -Vector3.up, out hit, compensationDistance, layerMask))
		{
			// Places the object exactly compensationDistance above the hit: ground at y=2 with the
			// object at y=2.3 moves it to 2.5. The side casts then start from this new position.
			transform.position += new Vector3(0, hit.point.y + compensationDistance - transform.position.y, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}
        
		if (Physics.Raycast(transform.position, Vector3.right, out hit, compensationDistance, layerMask))
		{
			transform.position += new Vector3(hit.point.x - compensationDistance - transform.position.x, 0, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}
        
		if (Physics.Raycast(transform.position, -Vector3.right, out hit, compensationDistance, layerMask))
		{
			transform.position += new Vector3(hit.point.x + compensationDistance - transform.position.x, 0, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}
	}
}

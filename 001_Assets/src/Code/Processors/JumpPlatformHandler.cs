/*
 * Jump arms a state machine; each Proceed call then steps the transform toward the target, then
 * fades the leftover velocity passed as additionalMovementForce until it reaches zero or the
 * character is grounded.
 */
using UnityEngine;

public class JumpPlatformHandler : CharacterComponentHandler 
{
	public enum JumpState { None, Jump, Inertia }
	Vector3 endPoint;
	Vector3 jumpDirection;
	public float currentSpeed;
	float innertiaFadeSpeed = 0.15f;
	public Vector3 previousPosition;
	public JumpState jumpState = JumpState.None;

	public void Jump(Vector3 endPoint, Vector3 jumpDirection, float startSpeed, float innertiaFadeSpeed)
	{
		// Requests made during an active jump or inertia phase are ignored.
		if(jumpState != JumpState.None)
		{
			return;
		}
		this.endPoint = endPoint;
		this.innertiaFadeSpeed = innertiaFadeSpeed;
		currentSpeed = startSpeed;
		this.jumpDirection = jumpDirection;
		jumpState = JumpState.Jump;
	}

	public void Proceed()
	{
		switch(jumpState)
		{
		case JumpState.Jump:
			character.movementVector = Vector3.zero;
			// Arrival means a squared distance of at most 0.1; jumpDirection then holds the last
			// step's displacement.
			if((transform.position - endPoint).sqrMagnitude > 0.1f)
			{
				jumpDirection = transform.position - previousPosition;
				previousPosition = transform.position;
				transform.position = Vector3.MoveTowards(transform.position, endPoint, currentSpeed);
			}
			else
			{
				jumpState = JumpState.Inertia;
				// Scaling by 1/fixedDeltaTime turns the last displacement into a velocity: 0.02
				// units with a 0.02 s step gives 1 unit per second.
				jumpDirection *= 1 / Time.fixedDeltaTime;
				character.additionalMovementForce = jumpDirection;
			}
			break;
		case JumpState.Inertia:
			jumpDirection = Vector3.MoveTowards(jumpDirection, Vector3.zero, currentSpeed * innertiaFadeSpeed);
			character.additionalMovementForce = jumpDirection;
			if(jumpDirection == Vector3.zero)
			{
				jumpState = JumpState.None;
			}
			if(character.isGrounded)
			{
				jumpState = JumpState.None;
			}
			break;
		}
	}
}

/*
 * Trigger that launches the locally owned player toward a child EndPoint through its
 * JumpPlatformHandler.
 */
using UnityEngine;

public class JumpPlatform : MonoBehaviour 
{

	Transform endPoint;
	public float startSpeed = 0.5f;
	public float inertiaFadeSpeed = 1f;

	void Start ()
	{
		endPoint = transform.Find("EndPoint");
		// Zeroing z keeps the jump target on the z = 0 plane.
		endPoint.position = new Vector3(endPoint.position.x, endPoint.position.y, 0);
	}

	void OnTriggerEnter(Collider other)
	{
		// Remote players' copies are skipped, so each client moves only its own character.
		if(other.tag == "Player" && other.GetComponent<NetworkView>().id == Singleton<NetworkingBase>.Instance.me.id)
		{
			other.GetComponent<JumpPlatformHandler>().Jump(endPoint.position, endPoint.position - transform.position, startSpeed, inertiaFadeSpeed);
		}
	}
}

/*
 * When the player is inside the wall-jump zone and hits a wall mesh, stops the local character and
 * raises the WallJump tutorial event. It then disables Character and hands control to WallHandler
 * until jumpDone enables Character again.
 */
using UnityEngine;

public class TutorialWallDetector : MonoBehaviour {

	private Character myChar;
	[SerializeField]
	public static bool inZone = false;
	
	private bool isCollided = false;

	private void Start()
	{
		myChar = NetworkingBase.Instance.me.GetComponent<Character>();
	}

	private void Update()
	{
		if(inZone && !isCollided && myChar.collisionMeshType == CollisionDetectionHandler.MeshType.Wall)
		{
			myChar.StopRunning();
			TutorialManager.Instance.ActivateEvent("WallJump");

			#region TEST_KOSTIL

			myChar.enabled = false;
			isCollided = true;
			NetworkingBase.Instance.me.GetComponent<WallHandler>().Proceed(CollisionDetectionHandler.MeshType.Wall);

			#endregion
		}
		
		// Clearing the flag once the character leaves the wall lets the next wall contact trigger
		// again.
		if(inZone && isCollided && myChar.collisionMeshType != CollisionDetectionHandler.MeshType.Wall)
			isCollided = false;
	}

	public void jumpDone()
	{
		myChar.enabled = true;
	}
}

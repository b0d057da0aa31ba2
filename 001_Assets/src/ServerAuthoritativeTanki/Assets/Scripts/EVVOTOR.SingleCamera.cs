/*
 * Makes the camera follow the local player's Character, or a spectated avatar, by smoothing X and
 * Y separately with SmoothDamp while Z stays at cameraOffset.z. Start waits for the networking
 * singleton and its local player before caching the Character, and FixedUpdate retries that lookup
 * if it is still missing. SpectatorModeOn and SpectatorModeOff switch which target FixedUpdate
 * tracks.
 */
using System.Collections;
using EVVOTOR;
using UnityEngine;

public class SingleCamera : MonoBehaviour {
	[SerializeField]
	private Character player;

	[SerializeField]
	public Transform spectatorModePlayer;

	[SerializeField]
	private bool isSpectatorMode;

	public Vector3 cameraOffset = new Vector3 (5, 1, -7);

	float currentX;
    float currentY;
    float wallDetectionOffset;

    [Header("Time to reach target:")]
    public float timeForXAxis = 0.25f;
    public float timeForYAxis = 0.05f;
    [Space]
    public bool detectWalls = true;
    public float wallDetectionTime = 0.5f;


	float xVelocity;
	float yVelocity;
    float wallDetectionVelocity;

	IEnumerator Start () {

		while(Singleton<NetworkingBase>.Instance == null )
		{
			yield return null;
		}

		while(Singleton<NetworkingBase>.Instance.me == null)
		{
			yield return null;
		}

		player = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
		currentX = transform.position.x;
        currentY = transform.position.y;
    }

	void FixedUpdate () {
		if (Singleton<NetworkingBase>.Instance == null || Singleton<NetworkingBase>.Instance.me == null)
			return;
        
		if(player == null)
		{
			player = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
			return;
		}
		
		if (isSpectatorMode) {
			SpectatorModeCamera ();
			return;
		}


        // The X offset is mirrored by player.direction, so the camera leads on the side the player
        // faces.
        Vector3 currentOffset = new Vector3(cameraOffset.x * player.direction, cameraOffset.y, cameraOffset.z);
        

        if (detectWalls) {
            // While touching a wall, wallDetectionOffset eases toward 1 and the X offset is
            // multiplied by its negative, swinging the camera to the other side. Away from walls
            // it eases back toward 0, but the offset keeps its full unmirrored X.
            if (player.collisionMeshType == CollisionDetectionHandler.MeshType.Wall || player.collisionMeshType == CollisionDetectionHandler.MeshType.GroundAndWall) {
                wallDetectionOffset = Mathf.SmoothDamp(wallDetectionOffset, 1, ref wallDetectionVelocity, wallDetectionTime);
                currentOffset.x *= -wallDetectionOffset;
            } else {
                wallDetectionOffset = Mathf.SmoothDamp(wallDetectionOffset, 0, ref wallDetectionVelocity, wallDetectionTime);
            }
        }


        // Only half the X offset is used here: with offset 5 and direction 1, the target is the
        // player's X plus 2.5.
        currentX = Mathf.SmoothDamp(currentX, player.transform.position.x + (currentOffset.x) / 2, ref xVelocity, timeForXAxis);
        currentY = Mathf.SmoothDamp(currentY, (player.transform.position.y + currentOffset.y), ref yVelocity, timeForYAxis);

        transform.position = new Vector3(currentX, currentY, cameraOffset.z);
    }

	void SpectatorModeCamera ()
	{
		// Once the spectated target is gone, control returns to normal following on the next step.
		if (spectatorModePlayer == null) {
			isSpectatorMode = false;
			return;
		}

		// Facing is taken from the sign of localScale.x, and the full X offset is applied rather
		// than half.
		float orientation = spectatorModePlayer.localScale.x > 0 ? 1 : -1;
		Vector3 currentOffset = new Vector3 (cameraOffset.x * orientation, cameraOffset.y, cameraOffset.z);

		currentX = Mathf.SmoothDamp (currentX, spectatorModePlayer.position.x + (currentOffset.x), ref xVelocity, timeForXAxis);
		currentY = Mathf.SmoothDamp (currentY, (spectatorModePlayer.position.y + currentOffset.y), ref yVelocity, timeForYAxis);

		transform.position = new Vector3 (currentX, currentY, cameraOffset.z);
	}

	public void SpectatorModeOn (Transform user)
	{
		if (user == null)
			return;

		var views = user.GetComponent<NetworkView> ().listeners;
		// If several listeners are ModelView, the last one wins. If none is, the previous target
		// stays, and a null target is dropped by SpectatorModeCamera.
		foreach (NetworkViewBehaviour item in views) {
			if (item is ModelView) {
				spectatorModePlayer = (item as ModelView).currentAvatar;
			}
		}
		isSpectatorMode = true;
	}

	public void SpectatorModeOff ()
	{
		isSpectatorMode = false;
		spectatorModePlayer = null;
	}
}

/*
 * Classifies what the character is touching for movement. A ray cast along gravity picks air, flat
 * ground or a left or right slope. A sideways ray in the movement direction then adds wall
 * contact. The layer masks built in Awake decide which objects each ray sees.
 */
using UnityEngine;

public class CollisionDetectionHandler : CharacterComponentHandler
{
	#region Detection Settings
	private float groundDetectionDistance = 1.2f;
	private Vector3 groundRayOffset = new Vector3(0, 0, 0);
	private float wallDetectionDistance = 0.6f;
	private float minSlopeAngle = 10;
	#endregion
	
	#region Private Members
    private int groundLayerMask;
    private int wallLayerMask;
    #endregion
	
	#region Public Enums
	public enum MeshType
	{
		None = 0,
		/// <summary>
		/// Air shares 0 with None, so the two compare equal.
		/// </summary>
		Air = None,
		Ground,
		SlopeRight,
		SlopeLeft,
		Wall,
		GroundAndWall
	}
	#endregion
	/// <summary>
	/// Out target of both casts, so after GetMeshType it holds the wall cast's result and not the
	/// ground hit.
	/// </summary>
	public RaycastHit hit;

	#region Unity Methods

    protected override void Awake()
	{
		base.Awake();

		// Setup physics layer mask
        groundLayerMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Raycast:IgnoreWall"));
        wallLayerMask   = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Raycast:IgnoreGround"));
    }

    #endregion

    #region Public Methods
    
    public MeshType GetMeshType(float movementDirection)
	{
        MeshType resultType = MeshType.None;
        if (movementDirection > 0)
        {
            movementDirection = 1;
        }
        else if (movementDirection < 0)
        {
            movementDirection = -1;
        }

        if (Physics.Raycast(character.transform.position + groundRayOffset * movementDirection + Vector3.forward * 0.2f , -Vector3.up * character.gravityDirection, out hit, groundDetectionDistance, groundLayerMask))
        {
            // This is the tilt of the surface normal against gravity's up, wrapped into -180..180.
            // A euler z of 20 gives 340, then -20, which is a slope. A euler z of 350 gives 10,
            // which is not above the 10 degree limit, so it counts as Ground.
            float angle = 360 - Quaternion.FromToRotation(Vector3.up * character.gravityDirection, hit.normal).eulerAngles.z;
            
            if (angle > 180)
                angle -= 360;
            
            if (Mathf.Abs(angle) > minSlopeAngle)
            {
                if (angle > 0)
                {
                    // Left and right swap when gravity is inverted.
                    resultType = character.gravityDirection == 1 ? MeshType.SlopeRight : MeshType.SlopeLeft;
                }
                else
                {
					resultType = character.gravityDirection == 1 ? MeshType.SlopeLeft : MeshType.SlopeRight;
                }
            }
            else
            {
                resultType = MeshType.Ground;
            }


            Debug.DrawLine(character.transform.position + groundRayOffset * movementDirection, hit.point, Color.red);

        }

        if (Physics.Raycast(character.transform.position, Vector3.right * movementDirection, out hit, wallDetectionDistance, wallLayerMask))
        {
            if (resultType != MeshType.None) //If character also touches ground
            {
                resultType = MeshType.GroundAndWall;
            }
            else
            {
                resultType = MeshType.Wall;
            }

            Debug.DrawLine(character.transform.position, hit.point, Color.red);
        }

        return resultType;
	}
	
	#endregion
}

/*
 * Runs a timed ground slide. Player tackle input (ignored for special bots) or a queued Tackle()
 * command starts it, but only on Ground. It ends after config.tacklingTimeInSeconds or on leaving
 * the ground. While sliding, the controller and capsule heights shrink step by step toward half
 * their Start values and modelOffset rises; afterwards they grow back. modelOffset feeds the
 * animator's PositionY and is also read by SlopeHandler.
 */
using UnityEngine;

public class TacklingHandler : CharacterComponentHandler
{
    private float currentTacklingTime;

    public bool isTackle;

    private bool isTackleCommandReceived;

    private CapsuleCollider boundingCapsule;

    private float characterHeight;

    private float boundingCapsuleHeight;

    public float modelOffset;

    private GameObject tackleParticles;

    void Start()
    {
        characterHeight = characterController.height;
        boundingCapsule = GetComponent<CapsuleCollider>();
        boundingCapsuleHeight = boundingCapsule.height;
        tackleParticles = transform.Find("TackleParticles").gameObject;
    }

    public void Proceed(CollisionDetectionHandler.MeshType collisionMeshType)
    {
        if (character.isKnockedOut)
        {
            return;
        }

        

        if ((InputController.current.isTackle && character.isSpecialBot == false) || isTackleCommandReceived)
        {
            if(collisionMeshType == CollisionDetectionHandler.MeshType.Ground)
            {
                isTackle = true;
                currentTacklingTime = Time.time + config.tacklingTimeInSeconds;
                // The command flag is cleared only here, so a Tackle() received in the air waits
                // until the character touches Ground. Repeating the input while sliding restarts
                // the timer.
                isTackleCommandReceived = false;
                character.animator.SetTrigger("Slide");
            }
            else
            {
                isTackle = false;
            }

            
        }

        if (isTackle && currentTacklingTime <= Time.time)
        {
            isTackle = false;
        }

        float velocity = 1;
        velocity *= Time.fixedDeltaTime;

        float limit = 0.5f;

        if (isTackle)
        {
            // Each step removes fixedDeltaTime times the original height. With 0.02, about 25
            // steps reach half, while modelOffset rises by 0.01 per step. The check runs before
            // subtracting, so the height can end slightly under half.
            if (characterController.height > characterHeight * limit)
            {
                characterController.height -= characterHeight * velocity;
                boundingCapsule.height -= boundingCapsuleHeight * velocity;
                modelOffset += velocity * 0.5f;
                character.animator.SetFloat("PositionY", modelOffset);
            }
            character.soundView.PlayTackle();
        }
        else
        {
            if (characterController.height < characterHeight)
            {
                characterController.height += characterHeight * velocity;
                boundingCapsule.height += boundingCapsuleHeight * velocity;
                // Growing back also lifts the character by one step per call.
                character.transform.position += Vector3.up * velocity;
                modelOffset -= velocity * 0.5f;
                character.animator.SetFloat("PositionY", modelOffset);
            }
            
            
        }

        // This is checked after the height update, so the step that leaves the ground still
        // shrinks once before the slide ends.
        if(collisionMeshType != CollisionDetectionHandler.MeshType.Ground)
        {
            isTackle = false;
        }

        if (!isTackle)
        {
            character.soundView.StopTackle();
        }

        if (tackleParticles != null && tackleParticles.activeSelf != isTackle)
        {
            tackleParticles.SetActive(isTackle);
        }

        character.animator.SetBool("isTackle", isTackle);
    }

    public void Tackle()
    {
        isTackleCommandReceived = true;
    }
}

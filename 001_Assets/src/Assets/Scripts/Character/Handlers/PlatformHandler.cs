/*
 * Keeps the character in contact with obstacle platforms on each step. It snaps a grounded
 * character onto an Obstacle beneath it and pushes the character down under an Obstacle overhead.
 * When a FloatingPlatform comes down on a grounded character, it triggers a knockback and disables
 * the controller until the platform's crushing timeout passes.
 */
using UnityEngine;

public class PlatformHandler : CharacterComponentHandler
{
    public float destinationTime;
    
    public void Proceed()
    {
        var startWayUp = false;
        RaycastHit hit;
        // Places the controller's centre half its height plus the skin width above the hit point.
        if (Physics.Raycast
            (character.transform.position, -Vector3.up, out hit) && (hit.transform.tag == "Obstacle" && character.isGrounded))
            character.transform.position = hit.point + Vector3.up * (characterController.height + characterController.skinWidth) * 0.5f;
        if (Physics.Raycast
            (character.transform.position, Vector3.up, out hit, characterController.height * 0.5f) && hit.transform.tag == "Obstacle")
        {
            if (character.isGrounded && hit.transform.GetComponent<FloatingPlatform>() != null)
            {
                // Example: a crushingTimeout of 2 at time 10 gives 12. Until then the clamp below
                // is skipped and the controller stays disabled.
                destinationTime = hit.transform.GetComponent<FloatingPlatform>().crushingTimeout + Time.time;
                startWayUp = true;
            }

            // Caps y so the top of the controller sits just under the ceiling hit; this never
            // moves the character up.
            if (destinationTime < Time.time)
            {
                var hurtYPosition = (hit.point - Vector3.up * (characterController.height + characterController.skinWidth)
                * 0.5f).y;
                character.transform.position = new Vector3(character.transform.position.x,
                    Mathf.Min(character.transform.position.y, hurtYPosition),
                    character.transform.position.z);
            }
        }

        if (startWayUp)
        {
            character.ReceiveExplosion(Vector3.zero, 1);
            characterController.enabled = false;
        }
        else if (destinationTime < Time.time)
        {
            characterController.enabled = true;
        }

    }
}

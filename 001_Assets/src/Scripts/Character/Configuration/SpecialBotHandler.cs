/*
 * Makes a special-bot character take an explosion from hits: always from OnObstacleHit, from
 * RecieveRayCast when its flag is true, and from triggers. The triggers that count are a tornado
 * not owned by a special bot, or a mine missile whose current behaviour belongs to another
 * character. Shield-tagged colliders and bombs are ignored, and non-bot characters ignore
 * triggers.
 */
using UnityEngine;

public class SpecialCollisionTrigger : CharacterComponentHandler
{
    void OnObstacleHit() {
        character.ReceiveExplosion(Vector3.zero, 0);
    }

    void OnTriggerEnter(Collider other) {

        if(character == null) {
            // The character is taken from the parent object the first time a trigger fires while
            // it is unset.
            character = transform.parent.GetComponent<Character>();
        }
        if (other.tag == "Shield")
        {
            return;
        }
        if (!character.isSpecialBot)
        {
            return;
        }

        var missile = other.GetComponent<Missile>();
        if (missile != null)
        {
            if(missile is AbilityTornado)
            {
                var tornado = missile as AbilityTornado;
                if (!tornado.isPropertyOfSpecialBot)
                {
                    character.ReceiveExplosion(Vector3.zero, 0);
                }
                else
                    return;
            }
            else if(missile is Bomb)
            {
                return;
            }
            else if (missile.IsMine && missile.behaviour.GetCurrent().transform.parent.parent != transform.parent)
            {
                character.ReceiveExplosion(Vector3.zero, 0);
            }
           
        }
    }

    public void RecieveRayCast(bool isMine)
    {
        if (isMine)
        {
            character.ReceiveExplosion(Vector3.zero, 0);
        }
    }
}

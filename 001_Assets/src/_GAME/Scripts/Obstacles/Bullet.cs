/*
 * Moves a gun's projectile in a straight line, tells the other clients when it hits a player, and
 * cleans up its effect and trail when it is destroyed. GunObstacle must call Init first, because
 * hit handling and serialization dereference the gun that Init stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int id;

    [SerializeField] private float explosionForce;
    [SerializeField] private Transform explosionEffect;
    [SerializeField] private float activationTimeDelay = .25f;
    [SerializeField] private float speed = 5f;

    private Vector3 movementVector;
    private GunObstacle gun;

    public void Init(Vector3 movementVector, int id, float explosionForce, GunObstacle gun)
    {
        this.id = id;
        this.movementVector = movementVector;
        this.explosionForce = explosionForce;
        this.gun = gun;
        StartCoroutine(ActivateCollider());
    }


    private IEnumerator ActivateCollider()
    {
        // For activationTimeDelay after Init (0.25 s by default), contacts at the spawn point get
        // no trigger from this collider.
        yield return new WaitForSeconds(activationTimeDelay);
        gameObject.GetComponent<SphereCollider>().enabled = true;
    }


    /// <summary>
    /// Detaches the explosion effect and the trail so they outlive the bullet: the effect shows at
    /// destroyPosition for 2 s and the trail for its particle duration. The Destroy calls that take
    /// an object resolve to UnityEngine.Object.Destroy, not to this overload.
    /// </summary>
    public void Destroy(Vector3 destroyPosition)
    {
        if (explosionEffect)
        {
            explosionEffect.position = destroyPosition;
            explosionEffect.gameObject.SetActive(true);
            explosionEffect.parent = null;
            Destroy(explosionEffect.gameObject, 2);
        }
        if (this.transform == null)
        {
            GameLogger.WriteLog("transform null, id: " + id);
        }
        Transform trail = transform.Find("Trail");
        if (trail != null)
        {
            trail.parent = null;
            Destroy(trail.gameObject, trail.GetComponent<ParticleSystem>().main.duration);
        }

        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        // Lerping toward position + movementVector with t = fixedDeltaTime * speed advances the
        // bullet by movementVector * t each step. For example, 0.02 * 5 = 0.1 units per step,
        // which is 5 units/s for a unit vector.
        var endVector = movementVector + transform.position;
        transform.position = Vector3.Lerp(transform.position, endVector, Time.fixedDeltaTime * speed);
    }

    private Dictionary<byte, object> SerializeSendData()
    {
        // The payload {id, x, y} is keyed by the gun's ListenerId, which is the shape
        // GunObstacle.RecieveInteractionEvent unpacks to destroy the same bullet.
        float[] data = new float[] { id, transform.position.x, transform.position.y };
        var sendData = new Dictionary<byte, object>();
        sendData.Add(gun.ListenerId, data);
        return sendData;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(gun.ListenerId == 56)
        {
            Debug.Log(other.name);
            other.material.bounceCombine = PhysicMaterialCombine.Maximum;
            other.tag = "Collided";
        }
        
        if (other.tag == "Transparent")
            return;

        if (other.tag == "Immortality")
        {
            Destroy(transform.position);
            return;
        }

        // A player hit applies knockback along the bullet-to-player direction and broadcasts the
        // hit, but the bullet is not destroyed in this branch.
        if (other.tag == "Player")
        {
           Character character = other.gameObject.GetComponent<Character>();
            if (character == null) return;
            gun.obstacleHandler.onCharacterHit.Invoke(ObstacleTypeEnum.GunObstacle);
            character.ReceiveExplosion((other.transform.position - transform.position).normalized, explosionForce);
            Singleton<GameManager>.Instance.obstacleHandler.SendInteractionEvent(SerializeSendData());
            return;
        }

        Destroy(transform.position);
    }
}

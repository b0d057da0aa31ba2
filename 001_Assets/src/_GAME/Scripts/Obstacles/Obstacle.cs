/*
 * Base class for networked obstacles. ObstacleHandler assigns each obstacle a ListenerId and a
 * handler. The default payload maps that id to null, and Destroy unregisters the obstacle when a
 * handler is set.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Obstacle : MonoBehaviour
{
    public byte ListenerId;
    protected ObstacleHandler handler;

    protected virtual void Start()
    {
    }

    public virtual void Initialize(ObstacleHandler handler, byte id)
    {
        ListenerId = id;
        this.handler = handler;
    }

    protected virtual Dictionary<byte, object> SerializeSendData()
    {
        var sendData = new Dictionary<byte, object>();
        sendData.Add(ListenerId, null);
        return sendData;
    }

    public virtual void OnGameStart()
    {
    }

    public virtual void OnGameStop()
    {
    }

    protected virtual void Destroy()
    {
        if (handler != null)
        {
            handler.RemoveObstacle(ListenerId);
        }
    }

    public virtual void UpdatePhysics()
    {
        // Runs on every registered obstacle each time any interaction is sent, pushing a Rigidbody
        // up with a unit force.
        var myRigidbody = GetComponent<Rigidbody>();
        if (myRigidbody != null)
        {
            myRigidbody.AddForce(Vector3.up);
        }
    }

    public virtual void RecieveInteractionEvent(Dictionary<byte, object> data)
    {
    }
}

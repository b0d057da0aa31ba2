/*
 * Registers every Obstacle in the scene under a byte id and starts and stops them on GameManager's
 * room-ready and all-finished events. It also routes interaction dictionaries between the
 * obstacles and NetworkingBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleHandler : MonoBehaviour
{
    public Action<ObstacleTypeEnum> onCharacterHit = delegate { };
    private readonly Dictionary<byte, Obstacle> obstacles = new Dictionary<byte, Obstacle>();

    private void Start()
    {
        Singleton<GameManager>.Instance.obstacleHandler = this;
        byte counter = 0;

        AddChildObstacles(ref counter);

        Singleton<GameManager>.Instance.OnRoomIsReady += () =>
        {
            foreach (var valuePair in obstacles)
            {
                valuePair.Value.OnGameStart();
            }
        };

        Singleton<GameManager>.Instance.OnAllUsersAreFinished += () =>
        {
            foreach (var valuePair in obstacles)
            {
                valuePair.Value.OnGameStop();
            }
        };
    }

    public void RecieveInteractionEvent(Dictionary<byte, object> data)
    {
        // Only the first key is read as the target id. An empty dictionary yields key 0, which is
        // never registered because ids start at 1, so the event is ignored.
        using (var dataEnumarator = data.GetEnumerator())
        {
            dataEnumarator.MoveNext();
            var id = dataEnumarator.Current.Key;

            if (!obstacles.ContainsKey(id))
            {
                return;
            }

            Obstacle obstacle = obstacles[id];
            obstacle.RecieveInteractionEvent(data);
        }
    }

    public void SendInteractionEvent(Dictionary<byte, object> sendData)
    {
        Singleton<NetworkingBase>.Instance.SendObstacleInteraction(sendData);
        
        // Every registered obstacle gets UpdatePhysics after each send, not only the sender.
        foreach (var obstacle in obstacles)
        {
            obstacle.Value.UpdatePhysics();
        }
    }

    private void AddChildObstacles(ref byte id)
    {
        UnityEngine.Object[] objects = FindObjectsOfType(typeof(Obstacle));

        for (int i = 0; i < objects.Length; i++)
        {
            // The id is incremented before the null check, so ids follow the positions in the
            // found array starting at 1. As a byte it wraps to 0 after 255, and the next repeated
            // key makes Add throw.
            id += 1;
            Obstacle obstacle = objects[i] as Obstacle;
            if(obstacle == null) continue;
            obstacle.Initialize(this, id);
            obstacles.Add(id, obstacle);
        }
    }

    public void RemoveObstacle(byte obstacleId)
    {
        obstacles.Remove(obstacleId);
    }
}

/*
 * Estimates progress along the race in world units. It builds a total track length from the spawn
 * point through the checkpoint chain, multiplied by the lap count, and measures a character's
 * distance along that track. The total is computed in Awake and cached in totalTrackLenght, which
 * the distance methods then read for lap offsets and for capping. Checkpoint positions, the
 * current checkpoint and the lap numbers all come from the GameManager's checkpoint handler, so
 * that handler must be available when Awake runs in a scene that has a SpawnPoint.
 */
using System;
using UnityEngine;

public class DistanceHandler : CharacterComponentHandler
{
    private float totalTrackLenght;
    private float nextTime;
    private float refreshTime = 1.0f;
    private SpawnPoint _spawnPoint;
    /// <summary>
    /// The spawn point is found on first use and cached. With no SpawnPoint in the scene it stays
    /// null and is searched again on each use, and the distance methods then return 0.
    /// </summary>
    SpawnPoint spawnPoint
    {
        get
        { 
            if (_spawnPoint == null)
            {
                _spawnPoint = FindObjectOfType<SpawnPoint>();
            }
            return _spawnPoint;
        }
    }

    private new void Awake()
    {

        base.Awake();
        totalTrackLenght = GetTrackLenght();
    }

    /// <summary>
    /// Adds the spawn-to-first-checkpoint distance to each consecutive checkpoint pair, then
    /// multiplies by the total laps. Example: spawn to cp0 is 10, cp0 to cp1 is 20, cp1 to cp2 is
    /// 30, and with 2 laps this gives (10+20+30)*2 = 120. No segment is added from the last
    /// checkpoint back to the spawn.
    /// </summary>
    public int GetTrackLenght()
    {
        float trackLenght = 0;
        // The cached total is returned once it is positive, so a zero result (for example, with no
        // checkpoints) is computed again on every call.
        if (totalTrackLenght > 0 || spawnPoint == null)
        {
            return (int)totalTrackLenght;
        }
        var checkPointControllers = Singleton<GameManager>.Instance.checkpointHandler.checkPoints;
        for (int i = 0; i < checkPointControllers.Count; i++)
        {
            if (i + 1 < checkPointControllers.Count)
            {
                trackLenght += Vector3.Distance(checkPointControllers[i].transform.position, checkPointControllers[i + 1].transform.position);
            }
        }
        if (checkPointControllers.Count > 0)
        {
            trackLenght += Vector3.Distance(spawnPoint.transform.position, checkPointControllers[0].transform.position);
        }
        trackLenght *= Singleton<GameManager>.Instance.checkpointHandler.GetTotalLaps();
        totalTrackLenght = trackLenght;

        return (int)trackLenght;
    }

    public int GetCurrentPlayerDistance()
    {
        int currentCheckPoint = Singleton<GameManager>.Instance.checkpointHandler.GetCurrentCheckPoint();
        return GetCharDistance(currentCheckPoint);
    }

    public int GetSpecialBotDistance()
    {
        int currentCheckPoint = Singleton<GameManager>.Instance.checkpointHandler.GetCurrentSpecialBotCheckPoint();
        return GetCharDistance(currentCheckPoint);
    }

    /// <summary>
    /// Checkpoint index 0 means no checkpoint has been reached in this lap, so the distance is the
    /// straight line from the spawn plus the completed laps times the length of one lap. Otherwise
    /// it is the path length up to the last reached checkpoint plus the straight line from that
    /// checkpoint to the character. With the track above, index 2 gives 10+20 plus the gap from cp1
    /// to the character. The result is capped at the total length.
    /// </summary>
    private int GetCharDistance(int currentCheckPoint)
    {
        float playerDistance = 0;
        if (spawnPoint == null)
        {
            return (int)playerDistance;
        }
        var checkPointControllers = Singleton<GameManager>.Instance.checkpointHandler.checkPoints;
        int currentMaxCheckPoint = currentCheckPoint - 1;
        if (currentCheckPoint == 0)
        {
            Vector3 destination = spawnPoint.transform.position;
            playerDistance += Math.Abs(Vector3.Distance(destination, character.transform.position));

            if (Singleton<GameManager>.Instance.checkpointHandler.GetCurrentLap() > 0)
            {
                // totalTrackLenght divided by GetTotalLaps() is one lap, so lap 1 of 2 on a
                // 120-unit track adds 60.
                playerDistance = Singleton<GameManager>.Instance.checkpointHandler.GetCurrentLap() * totalTrackLenght / Singleton<GameManager>.Instance.checkpointHandler.GetTotalLaps() + playerDistance;
            }
        }
        else
        {
            playerDistance += GetLenghtToCheckPoint(currentMaxCheckPoint);
            Vector3 destination = checkPointControllers[currentMaxCheckPoint].transform.position;
            playerDistance += Math.Abs(Vector3.Distance(destination, character.transform.position));
        }

        if ((int)playerDistance >= totalTrackLenght)
        {
            playerDistance = totalTrackLenght;
        }
        return (int)playerDistance;
    }

    /// <summary>
    /// Adds spawn-to-cp0 to the segments from cp0 up to cp[maxCheckPoint], then adds completed laps
    /// the same way as GetCharDistance. It returns 0 when maxCheckPoint is larger than the
    /// checkpoint count.
    /// </summary>
    private int GetLenghtToCheckPoint(int maxCheckPoint)
    {
        float trackLenght = 0;
        var checkPointControllers = Singleton<GameManager>.Instance.checkpointHandler.checkPoints;
        if (checkPointControllers.Count < maxCheckPoint)
        {
            return (int)trackLenght;
        }

        for (int i = 0; i < maxCheckPoint; i++)
        {
            if (i + 1 < checkPointControllers.Count)
            {
                trackLenght += Vector3.Distance(checkPointControllers[i].transform.position, checkPointControllers[i + 1].transform.position);
            }
        }
        if (checkPointControllers.Count > 0)
        {
            trackLenght += Vector3.Distance(spawnPoint.transform.position, checkPointControllers[0].transform.position);
        }
        if (Singleton<GameManager>.Instance.checkpointHandler.GetCurrentLap() > 0)
        {
            trackLenght = Singleton<GameManager>.Instance.checkpointHandler.GetCurrentLap() * totalTrackLenght / Singleton<GameManager>.Instance.checkpointHandler.GetTotalLaps() + trackLenght;
        }
        return (int)trackLenght;
    }

    private void Update()
    {
    }
}

/*
 * Splits a tutorial track into child TrackSegment objects and keeps the local runner moving
 * through them in order. Start registers the handler with GameManager, gives each child its index
 * and then waits for the local networked player. When the player touches a segment, the run stops
 * and a panel is shown. OnRushEnded then hides that segment, moves the player to its spawn point
 * and advances the index. GetSegmentsPositions gives each segment's distance along the track,
 * measured through the checkpoint chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SegmentHandler : MonoBehaviour
{
    /// <summary>
    /// Index of the next segment to clear; it equals segmentsList.Count once all segments are
    /// passed.
    /// </summary>
    private int currentSegment = 0;
    private List<GameObject> segmentsList = new List<GameObject>();
    private Character myChar;

    private IEnumerator Start()
    {
        GameManager.Instance.segmentHandler = this;
        int id = 0;
        // Child order fixes the ids, starting at 0, and every child needs a TrackSegment
        // component.
        foreach (Transform child in transform)
        {
            child.GetComponent<TrackSegment>().Initialize(this, id);
            segmentsList.Add(child.gameObject);
            id++;
        }

        while(NetworkingBase.Instance == null)
            yield return null;

        while(NetworkingBase.Instance.me == null)
            yield return null;

        // myChar is set only here, so OnRushEnded and OnSegmentCollided depend on this coroutine
        // having reached this point.
        myChar = NetworkingBase.Instance.me.GetComponent<Character>();
    }

    public List<int> GetSegmentsPositions()
    {
        List<int> positions = new List<int>();
        foreach (var item in segmentsList)
        {
            positions.Add(GetSegmentDistance(item.transform.position));
        }
        return positions;
    }

    /// <summary>
    /// Distance is the checkpoint path length up to the nearest checkpoint plus the straight line
    /// from that checkpoint, truncated to an int.
    /// </summary>
    private int GetSegmentDistance(Vector3 segment)
    {
        int currentCP = GameManager.Instance.checkpointHandler.FindNearestCheckPointToPosition(segment);
        int result = GetLenghtToCheckPoint(currentCP);
        Vector3 checkPointPosition = GameManager.Instance.checkpointHandler.checkPoints[currentCP].transform.position;

        result += (int)Vector3.Distance(segment, checkPointPosition);
        return result;
    }

    /// <summary>
    /// Example: for an input of 3, the value becomes 2, the loop adds cp0→cp1 and cp1→cp2, and then
    /// SpawnPoint→cp0 is added. Inputs of 1 and 2 both sum cp0→cp1 only, and the result is 0 if the
    /// list is shorter than the adjusted count.
    /// </summary>
    private int GetLenghtToCheckPoint(int maxCheckPoint)
    {
        float lenght = 0;
        List<CheckPointController> checkPoints = GameManager.Instance.checkpointHandler.checkPoints;
        if (maxCheckPoint - 1 > 0)
            maxCheckPoint--;
        if (checkPoints.Count < maxCheckPoint)
            return (int)lenght;
        for (int i = 0; i < maxCheckPoint; i++)
        {
            if (i + 1 < checkPoints.Count)
                lenght += Vector3.Distance(checkPoints[i].transform.position, checkPoints[i + 1].transform.position);
        }
        if(checkPoints.Count > 0)
            lenght += Vector3.Distance(GameObject.Find("SpawnPoint").transform.position, checkPoints[0].transform.position);
        return (int)lenght;
    }

    public void OnRushEnded()
    {
        // Once every segment has been handled, further calls do nothing.
        if (currentSegment >= segmentsList.Count)
            return;
        Transform spawnPoint = segmentsList[currentSegment].GetComponent<TrackSegment>().GetSpawnPoint();
        segmentsList[currentSegment].SetActive(false);
        myChar.StopRunning();
        myChar.transform.position = spawnPoint.position;
        myChar.transform.rotation = spawnPoint.rotation;
        IngameUIManager.Instance.ShowSegmentPanel();
        // Checkpoint state is recomputed after the teleport so it matches the new position.
        GameManager.Instance.checkpointHandler.RecalculateCurrentCheckPoint();
        currentSegment++;
    }

    public bool CanUserFinish()
    {
        // True when there are no segments or all of them have been passed.
        bool result = (segmentsList.Count == 0);
        result |= currentSegment >= segmentsList.Count;
        return result;
    }

    public void OnSegmentCollided(TrackSegment trackSegment)
    {
        // With only one user on the leaderboard, segment stops are skipped.
        if (GameManager.Instance.usersHandler.usersLeaderBoard.Count == 1)
            return;
        // Segments already passed do not stop the run again.
        if (trackSegment.id < currentSegment)
            return;
        myChar.StopRunning();
        IngameUIManager.Instance.ShowSegmentPanel();
        NetworkingBase.Instance.SendCheckPointEvent();
    }
}

using System.Collections.Generic;
using UnityEngine;

//The path of the AI runners: its children are the path points in race order.
public class AI_PathFinger : MonoBehaviour
{
    [SerializeField]
    private float reachDistance = 1f;

    public PathPointContoller currentPathPoint;

    private List<PathPointContoller> pathPoints = new List<PathPointContoller>();
    private Dictionary<CharacterAI, int> currentPoints = new Dictionary<CharacterAI, int>();

    private void Awake()
    {
        foreach (Transform child in transform)
        {
            pathPoints.Add(child.GetComponent<PathPointContoller>());
        }
    }

    public void Proceed(CharacterAI ai)
    {
        int index;
        currentPoints.TryGetValue(ai, out index);
        if (index < pathPoints.Count - 1
            && Mathf.Abs(pathPoints[index].transform.position.x - ai.transform.position.x) <= reachDistance)
        {
            index++;
        }
        SetCurrentPoint(ai, index);
    }

    //The nearest of the points left in the runner's current lap and direction: from its current point to the next turn.
    public void RecalculateCheckPoint(CharacterAI ai)
    {
        int nearestIndex = currentPoints[ai];
        for (int i = nearestIndex + 1; i < pathPoints.Count && pathPoints[i].direction == pathPoints[nearestIndex].direction; i++)
        {
            if (Vector3.Distance(pathPoints[i].transform.position, ai.transform.position)
                < Vector3.Distance(pathPoints[nearestIndex].transform.position, ai.transform.position))
            {
                nearestIndex = i;
            }
        }
        SetCurrentPoint(ai, nearestIndex);
    }

    private void SetCurrentPoint(CharacterAI ai, int index)
    {
        currentPoints[ai] = index;
        currentPathPoint = pathPoints[index];
    }
}

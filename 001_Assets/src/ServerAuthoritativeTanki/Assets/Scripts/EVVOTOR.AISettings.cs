using UnityEngine;

public class AISettings : MonoBehaviour
{
    public float fireRate = 1;
    public float minJumpDelay = 0;
    public float maxJumpDelay = 0.2f;
    // Percent chance (0..100) that a bot sprints at a sprint point.
    public int sprintProbability = 50;
    public float minSprintDelay = 0;
    public float maxSprintDelay = 0.5f;
}

using UnityEngine;

//A point of the AI path; an AI runner entering its trigger performs its action.
public class PathPointContoller : MonoBehaviour
{
    public enum ActionType
    {
        None,
        Jump,
        Tackle,
        StartSprint,
        EndSprint
    }

    [SerializeField]
    private ActionType actionType;

    //The direction (+1 right, -1 left) the runner must face to perform the action.
    public float direction = 1;

    private void OnTriggerEnter(Collider other)
    {
        CharacterAI ai = other.GetComponent<CharacterAI>();
        if (ai != null && ai.isActivated && actionType != ActionType.None)
        {
            ai.HandlePathPointEvent(actionType, direction);
        }
    }
}

/*
 * One track segment: SegmentHandler assigns its owner and id, and the segment reports the local
 * player's trigger entry back to that handler.
 */
using UnityEngine;

public class TrackSegment : MonoBehaviour
{
    private SegmentHandler manager;
    [SerializeField]
    private GameObject spawnPoint;
    public int id;

    public void Initialize(SegmentHandler manager, int id)
    {
        this.manager = manager;
        this.id = id;
    }

    public Transform GetSpawnPoint()
    {
        // Falls back to the segment's own transform when no spawn point is assigned.
        if (spawnPoint == null)
            return transform;
        return spawnPoint.transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && NetworkingBase.Instance.me.id == other.GetComponent<NetworkView>().id)
            manager.OnSegmentCollided(this);
    }
}

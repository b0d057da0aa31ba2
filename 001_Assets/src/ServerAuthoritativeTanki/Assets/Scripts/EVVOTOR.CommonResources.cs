using UnityEngine;

public class CommonResources : MonoBehaviour
{
    // Prefabs with a NetworkView at the root.
    public GameObject characterPrefab;
    public GameObject specialBot;
}

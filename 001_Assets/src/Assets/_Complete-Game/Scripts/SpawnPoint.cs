/*
 * Marker component exposing a spawnDistance value set in the inspector.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField] public float spawnDistance;
}

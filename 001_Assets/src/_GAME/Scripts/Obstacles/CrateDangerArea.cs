/*
 * Tracks the players inside a trigger zone and notifies the linked crates on every player entry
 * and again once the zone becomes empty, skipping crates that have already been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

class CrateDangerArea : MonoBehaviour
{
    [SerializeField] private List<Crate> crateListeners;
    
    private List<GameObject> players = new List<GameObject>();
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            players.Add(other.gameObject);
            if (players.Count > 0)
            {
                foreach (var cratesListener in crateListeners)
                {
                    if (cratesListener != null)
                    {
                        cratesListener.OnPlayerEnter();
                    }
                }
            }
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        // A leaving player is matched by name and removed by reference. For example, with two
        // players inside, one leaving gives Count 1 and no exit call; the second leaving reaches 0
        // and calls OnPlayerExit.
        if (other.CompareTag("Player") && players.Exists(player => player.name == other.gameObject.name))
        {
            players.Remove(other.gameObject);
        }
    
        if (players.Count == 0 && other.CompareTag("Player"))
        {
            foreach (var cratesListener in crateListeners)
            {
                if (cratesListener != null)
                {
                    cratesListener.OnPlayerExit();
                }
            }
        }
    }
}

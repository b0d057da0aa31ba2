/*
 * At start, gathers the spawn points from four named child groups into one list and deals each
 * ability spawn point a random ability. It then re-enables every gathered point whenever the
 * checkpoint handler reports a new lap. Each of the four children must exist, or Find yields null
 * and the loop throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupSpawnManager : MonoBehaviour
{
    List<BaseSpawnPoint> powerupsList = new List<BaseSpawnPoint>();
    [SerializeField]
    List<AbilityType> spawnAbilities = new List<AbilityType>() { AbilityType.Rocket, AbilityType.Bomb, AbilityType.BlinkOrb, AbilityType.Tornado, AbilityType.Hook, AbilityType.Teleport };

    void Start()
    {

        foreach (Transform child in this.transform.Find("Ability Spawner Group"))
        {
            this.powerupsList.Add(child.GetComponent<BaseSpawnPoint>());
            // Passing None excludes nothing from the default list, so each of the six listed
            // abilities is equally likely here.
            InitSpawnPoint(child.GetComponent<AbilitySpawnPoint>(), AbilityType.None);
        }

        foreach (Transform child in this.transform.Find("ManaSpawns"))
        {
            this.powerupsList.Add(child.GetComponent<BaseSpawnPoint>());
        }

        foreach (Transform child in this.transform.Find("StaminaSpawns"))
        {
            this.powerupsList.Add(child.GetComponent<BaseSpawnPoint>());
        }

        foreach (Transform child in this.transform.Find("Gamelifes"))
        {
            this.powerupsList.Add(child.GetComponent<BaseSpawnPoint>());
        }


        // Subscribes to the lap event so that a new lap re-enables every gathered point through
        // RefreshPowerups.
        Singleton<GameManager>.Instance.checkpointHandler.OnNewLapStarted += RefreshPowerups;
    }

    // Deals the point a random ability other than the given one (the leader gets no Teleport).
    public void InitSpawnPoint(AbilitySpawnPoint point, AbilityType type)
    {
        // Random.Range with integers excludes its upper bound, so every remaining type has an
        // equal chance. The list must contain at least one type besides the excluded one, or the
        // index is out of range.
        List<AbilityType> types = spawnAbilities.FindAll(t => t != type);
        point.Init(types[Random.Range(0, types.Count)], this);
    }

    void RefreshPowerups()
    {
        foreach (BaseSpawnPoint item in this.powerupsList)
        {
            item.EnableObject();
        }
    }
}

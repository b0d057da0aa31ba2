using System.Collections.Generic;
using UnityEngine;

public class PowerupSpawnManager : MonoBehaviour
{
    List<BaseSpawnPoint> powerupsList = new List<BaseSpawnPoint>();

    void Start()
    {

        foreach (Transform child in this.transform.Find("Ability Spawner Group"))
        {
            this.powerupsList.Add(child.GetComponent<BaseSpawnPoint>());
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


        Singleton<GameManager>.Instance.checkpointHandler.OnNewLapStarted += RefreshPowerups;
    }

    void RefreshPowerups()
    {
        foreach (BaseSpawnPoint item in this.powerupsList)
        {
            item.EnableObject();
        }
    }
}

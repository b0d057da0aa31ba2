/*
 * A trigger volume that reacts when a Player-tagged collider carrying a Character enters. It plays
 * the SoundController on its "Sound" child and, unless the character is a special bot, hides
 * itself by disabling its collider, its sprite and every child except "Sound". EnableObject
 * restores the same parts. Subclasses override the virtual hooks and can use CreateText to show a
 * short-lived floating label.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Класс. определяющий точку восстановления энергии игрока, когда он умирает, в секторах: обычных и бонусных
/// </summary>
public class BaseSpawnPoint : MonoBehaviour {

    private SpriteRenderer sprite;
    private BoxCollider trigger;
    /// <summary>
    /// Collected once in Start. The "Sound" child is excluded so it stays active and can finish
    /// playing while the rest is hidden.
    /// </summary>
    private List<GameObject> childs = new List<GameObject>();

    protected void Start () {
        trigger = GetComponent<BoxCollider>();
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            sprite = spriteRenderer;
        }
        foreach(Transform child in transform)
        {
            if(child != null)
                if(child.name != "Sound")
                    childs.Add(child.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (other.GetComponent<Character>())
                OnMyCharEntered(other.GetComponent<Character>());
        }
    }

    protected virtual void OnMyCharEntered(Character myChar)
    {
        // Looks up the child named "Sound" on every entry and expects it to exist.
        SoundController sound = transform.Find("Sound").GetComponent<SoundController>();
        sound.Play(false);
        // Special bots still trigger the sound but leave the point active.
        if (!myChar.isSpecialBot)DisableObject();
    }

    protected virtual void DisableObject()
    {
        trigger.enabled = false;
        sprite.enabled = false;
        foreach (GameObject child in childs)
        {
            child.SetActive(false);
        }
    }

    public virtual void EnableObject()
    {
        trigger.enabled = true;
        sprite.enabled = true;
        foreach (GameObject child in childs)
        {
            child.SetActive(true);
        }
    }

    protected virtual void CreateText(string text)
    {
        // Spawns the "ChargeText" prefab from Resources at this position, writes the text into its
        // first child's TextMesh, and destroys the spawned object after 2 seconds.
        GameObject chargeText = Instantiate(Resources.Load("ChargeText"), transform.position, Quaternion.identity) as GameObject;
        chargeText.transform.GetChild(0).GetComponent<TextMesh>().text = "" + text;
        Destroy(chargeText, 2f);
    }
}

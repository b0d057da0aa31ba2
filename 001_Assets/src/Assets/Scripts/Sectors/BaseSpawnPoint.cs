using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Класс. определяющий точку восстановления энергии игрока, когда он умирает, в секторах: обычных и бонусных
/// </summary>
public class BaseSpawnPoint : MonoBehaviour {

    private SpriteRenderer sprite;
    private BoxCollider trigger;
    private List<GameObject> childs = new List<GameObject>();

    protected void Start () {
        trigger = GetComponent<BoxCollider>();
        SpriteRenderer s = transform.GetComponent<SpriteRenderer>();
        if (s != null)
        {
            sprite = s;
        }
        foreach(Transform t in transform)
        {
            if(t != null)
                if(t.name != "Sound")
                    childs.Add(t.gameObject);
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
        SoundController sound = transform.Find("Sound").GetComponent<SoundController>();
        sound.Play(false);
        if (!myChar.isSpecialBot)DisableObject();
    }

    protected virtual void DisableObject()
    {
        trigger.enabled = false;
        sprite.enabled = false;
        foreach (GameObject g in childs)
        {
            g.SetActive(false);
        }
    }

    public virtual void EnableObject()
    {
        trigger.enabled = true;
        sprite.enabled = true;
        foreach (GameObject g in childs)
        {
            g.SetActive(true);
        }
    }

    protected virtual void CreateText(string text)
    {
        GameObject c = Instantiate(Resources.Load("ChargeText"), transform.position, Quaternion.identity) as GameObject;
        c.transform.GetChild(0).GetComponent<TextMesh>().text = "" + text;
        Destroy(c, 2f);
    }
}

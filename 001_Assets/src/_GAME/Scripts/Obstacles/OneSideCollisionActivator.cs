/*
 * Lets the local player pass through the parent's BoxCollider. Entering this trigger disables that
 * collider and cancels any pending re-enable; when the same player leaves, the collider returns
 * after activationDelay. Other players are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OneSideCollisionActivator : MonoBehaviour
{
    private Transform player;
    public float activationDelay = .25f;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && other.GetComponent<NetworkView>().id == Singleton<NetworkingBase>.Instance.me.id)
        {
            player = other.transform;
            StopAllCoroutines();
            transform.parent.GetComponent<BoxCollider>().enabled = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform == player)
            StartCoroutine(ActivateWithDelay());
    }

    private IEnumerator ActivateWithDelay()
    {
        yield return new WaitForSeconds(activationDelay);
        transform.parent.GetComponent<BoxCollider>().enabled = true;
    }
}

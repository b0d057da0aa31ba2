using System.Collections;
using UnityEngine;

// Loading screen of the main menu: while it waits for the server, it reconnects every timeout (bots after a disconnect).
public class LoadingTimeoutHandler : MonoBehaviour
{
    [SerializeField]
    private float timeoutSeconds = 10;

    public void Restart()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(ReconnectAfterTimeout());
    }

    private IEnumerator ReconnectAfterTimeout()
    {
        yield return new WaitForSeconds(timeoutSeconds);

        if (!Singleton<NetworkingBase>.Instance.isConnected)
        {
            Singleton<NetworkingBase>.Instance.InitializeSocket();
            Restart();
        }
    }
}

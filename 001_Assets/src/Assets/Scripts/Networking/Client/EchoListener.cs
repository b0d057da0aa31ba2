/*
 * Reports the connection as lost when no echo has arrived for ten seconds. Start waits for a
 * connection, subscribes, and stamps a first echo so the timeout counts from connecting.
 */
using UnityEngine;
using System.Collections;

public class EchoListener : MonoBehaviour 
{
	private float latEchoReceiveTime;
	private float currentTime;
	private float disconnectionTimeout = 10.0f;

	IEnumerator Start()
	{
		while (!Singleton<NetworkingBase>.Instance.isConnected)
		{
			yield return null;
		}

		Singleton<NetworkingBase>.Instance.OnEcho += OnEchoReceived;
		OnEchoReceived();
	}

	private void Update()
	{
		if (Singleton<NetworkingBase>.Instance.isConnected)
		{
			// While connected, the error is raised every frame the gap exceeds the timeout, until
			// an echo resets the gap.
			if (currentTime > latEchoReceiveTime + disconnectionTimeout)
			{
				if (Singleton<NetworkingBase>.Instance != null)
				{
					Singleton<NetworkingBase>.Instance.OnErrorHandled(NetworkBase.ErrorCode.Disconnected);
				}
			}

			currentTime += Time.deltaTime;
		}
	}

	private void OnEchoReceived()
	{
		latEchoReceiveTime = currentTime;
	}

	private void OnDestroy()
	{
		Singleton<NetworkingBase>.Instance.OnEcho -= OnEchoReceived;
	}
}

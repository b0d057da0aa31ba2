/*
 * Groups a player's NetworkViewBehaviour listeners. For the locally owned view it packs their data
 * for sending, and it hands received data back to them by index.
 */
using System.Collections.Generic;
#pragma warning disable 0649   //Strip compiler warning of never assigned field or property, they are assigned by unity inspector
using UnityEngine;
#pragma warning restore 0649

public class NetworkView : MonoBehaviour 
{
    public int id;
    [SerializeField]
    private bool isMine;
    public NetworkViewBehaviour[] listeners;

    public TextMesh userNameText;
    public NextAbilityView userAbilityView;

    /// <summary>
    /// The new value goes to every listener before the field is stored.
    /// </summary>
    public bool IsMine {
        get { return isMine; }
        set 
        {
            SetIdentityOfListeners(value);
            isMine = value;
        }
    }

    private void SetIdentityOfListeners(bool isMine)
    {
		foreach (var item in listeners) 
		{
			item.SetIdentity(isMine);
		}
    }

    void Start() 
    {
        // Only the locally owned view sends data. It registers PrepareData and becomes the
        // singleton's me.
        if (IsMine)
        {
            NetworkingBase.Instance.OnViewDataSend += PrepareData;
            NetworkingBase.Instance.me = this;
        }

        // ListenerID is each listener's position in the array, and the same position is used as
        // the data key.
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i].ListenerID = i;
        }
    }

    private void OnDestroy()
    {
        if (NetworkingBase.Instance == null)
            return;

        NetworkingBase.Instance.OnViewDataSend -= PrepareData;
    }

    void PrepareData(Dictionary<byte, object> outputReference) 
    {
        Dictionary<byte, object> dataToSend;
        dataToSend = new Dictionary<byte, object>();

        for (int i = 0; i < listeners.Length; i++)
        {
            // Keys are byte indices, so sender and receiver must list their listeners in the same
            // order.
            dataToSend.Add((byte)i, listeners[i].GetData());
        }

        outputReference.Add(SerializationKeys.VIEW_DATA, dataToSend);
    }

    public void ReceiveData(Dictionary<byte, object> listenerData) 
    {
        for (int i = 0; i < listeners.Length; i++)
        {
            // Indices that are missing from the payload leave their listener untouched.
            if (listenerData.ContainsKey((byte)i))
            {
                listeners[i].ReceiveData(listenerData[(byte)i]);
            }
        }
    }
}

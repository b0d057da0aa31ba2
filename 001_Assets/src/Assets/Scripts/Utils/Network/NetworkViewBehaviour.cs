/*
 * Base class for per-listener network sync. It keeps the ownership flag and by default sends an
 * empty array, or position and rotation as two float arrays, and ignores received data.
 */
using UnityEngine;

public class NetworkViewBehaviour : MonoBehaviour 
{
    [HideInInspector]
    public int ListenerID;
    protected bool isMine;

    public bool IsMine 
    {
        get { return isMine; }
    }
    public virtual void SetIdentity(bool identity) 
    {
        isMine = identity;
    }

    public virtual object GetData() 
    {
        return new object[] { };
    }

    public virtual object GetData(Vector3 targetPosition, Quaternion targetRotation)
    {
        float[] position = DataHelper.ToArray(targetPosition);
        float[] rotation = DataHelper.ToArray(targetRotation);
        return new object[] {position, rotation};
    }

    public virtual void ReceiveData(object data) 
    {

    }
}

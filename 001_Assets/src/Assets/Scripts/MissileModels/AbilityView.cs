/*
 * Incoming ability events go to the launcher of their type, which GetLauncher creates on demand.
 * GetData and ReceiveData sync launcher state keyed by the ability type cast to byte. A start
 * event may carry the shooter's position at fire time. The launcher is then moved there, keeping
 * its offset from the character, fired, and put back at its local position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Replays the abilities of another player on his character; sits next to its AbilityHandler.
public class AbilityView : NetworkViewBehaviour
{
    public enum AbilityCollisionType
    {
        Empty,
        Obstacle,
        Character,
        Shield
    }

    private AbilityHandler abilityHandler
    {
        // Looked up on every access rather than cached.
        get { return GetComponent<AbilityHandler>(); }
    }

    // startParams: { listenerId: shooter's TransformView data } taken when the ability started.
    public void ReceiveStartEvent(AbilityType type, int listenerId, object startParams = null)
    {
        AbilityLauncher launcher = abilityHandler.GetLauncher(type);
        Vector3 localPosition = launcher.transform.localPosition;
        // Null or non-dictionary params leave the launcher firing from where it is.
        IDictionary shooterData = startParams as IDictionary;

        if (shooterData != null)
        {
            // The first list of each entry holds x, y and z; with several entries, the last one
            // wins.
            foreach (object transformData in shooterData.Values)
            {
                IList position = (transformData as IList)[0] as IList;
                // Keeps the launcher's offset from the character: a launcher 1 unit above a parent
                // at (5,0,0), given shooter data (20,0,0), goes to (20,1,0).
                Vector3 offset = launcher.transform.position - transform.parent.position;
                launcher.transform.position = new Vector3(System.Convert.ToSingle(position[0]), System.Convert.ToSingle(position[1]), System.Convert.ToSingle(position[2])) + offset;
            }
        }

        launcher.Use(listenerId);
        // Restores the mount point so the next start event begins from it.
        launcher.transform.localPosition = localPosition;
    }

    public void ReceiveActionEvent(AbilityType type, Dictionary<byte, object> parameters)
    {
        abilityHandler.GetLauncher(type).ReceiveAction(parameters);
    }

    public void ReceiveStopEvent(AbilityType type, Dictionary<byte, object> parameters)
    {
        abilityHandler.GetLauncher(type).ReceiveStop(parameters);
    }

    public override object GetData()
    {
        Dictionary<byte, object> data = new Dictionary<byte, object>();

        foreach (KeyValuePair<AbilityType, AbilityLauncher> launcher in abilityHandler.launchers)
        {
            data.Add((byte)launcher.Key, launcher.Value.GetData());
        }

        return data;
    }

    public override void ReceiveData(object data)
    {
        Dictionary<byte, object> convertedData = data as Dictionary<byte, object>;

        foreach (KeyValuePair<byte, object> launcherData in convertedData)
        {
            AbilityLauncher launcher;

            // Data for a type without a local launcher is dropped rather than creating one.
            if (abilityHandler.launchers.TryGetValue((AbilityType)launcherData.Key, out launcher))
                launcher.ReceiveData(launcherData.Value);
        }
    }
}

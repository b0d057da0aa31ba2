/*
 * Network-synchronizes a transform. GetData packs the enabled channels (position, rotation, scale)
 * into a list of float arrays rounded to two decimals. ReceiveData unpacks the same slots, stores
 * them as targets and snaps the position when it is too far off. On objects not owned locally,
 * FixedUpdate moves toward these targets each physics step, and world-space position is
 * extrapolated from the last step. Syncing pauses after two seconds without packets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransformView : NetworkViewBehaviour
{
    // Входящие и исходящие последние данные
    private Vector3 syncEndPosition;
    /// <summary>
    /// Target rotation from the latest packet.
    /// </summary>
    private Quaternion syncEndRotation;
	private Vector3 syncEndScale;
	/// <summary>
	/// Previous packet's position; subtracting it from syncEndPosition gives the last per-packet
	/// step used for extrapolation.
	/// </summary>
	private Vector3 lastPosition;
	
    // Время, когда последний пакет получили
    private float lastReceiveTime;
    //Телепорт объекта, если расстояние больше чем
    [SerializeField]
    private float teleportDistance = 3;

    /// <summary>
    /// Fraction of the remaining gap closed each FixedUpdate; for example, 0.1 covers 10% of the
    /// distance per step.
    /// </summary>
    [SerializeField]
    private float positionInterpolation = 0.1f;
    /// <summary>
    /// Multiplier on the last packet step when world-space Lerp extrapolates ahead.
    /// </summary>
    [SerializeField]
    private float positionExtrapolation = 2f;
    [SerializeField]
    private InterpolationTypeEnum rotationSyncType = InterpolationTypeEnum.Slerp;
    /// <summary>
    /// With Lerp rotation, a value of 1 or more assigns the target exactly.
    /// </summary>
    [SerializeField]
    private float rotationInterpolation = 0.1f;
    [SerializeField]
    private InterpolationTypeEnum scaleSyncType = InterpolationTypeEnum.DontSynchrozize;

    /// <summary>
    /// Maps each enabled channel to its slot in the packet list.
    /// </summary>
    private Dictionary<DataType, int> sendMask = new Dictionary<DataType, int>();

    [SerializeField]
    private InterpolationTypeEnum positionSyncType;
    [SerializeField]
    private CoordinatesSpaceTypeEnum.Space positionSpace;

    [SerializeField]
    private CoordinatesSpaceTypeEnum.Space rotationSpace;

    enum DataType
    {
        Position,
        Rotation,
        Scale
    };

    /// <summary>
    /// Slots are numbered in position, rotation, scale order, matching GetData; with position off,
    /// for example, Rotation→0 and Scale→1. Disabled channels get no key, and ReceiveData only
    /// looks up enabled ones.
    /// </summary>
    private void Awake()
	{
        int i = 0;
        if(positionSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            sendMask.Add(DataType.Position, i);
            i++;
        }
        if(rotationSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            sendMask.Add(DataType.Rotation, i);
            i++;
        }
        if (scaleSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            sendMask.Add(DataType.Scale, i);
            i++;
        }
    }

    /// <summary>
    /// Each component is rounded to two decimals, so 1.23456 is sent as 1.23; scale is always sent
    /// in local space.
    /// </summary>
    public override object GetData()
    {
        List<object> objectsList = new List<object>();
        if (positionSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            float[] position = new float[0];

            if (positionSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                position = DataHelper.ToArray(transform.position);
            else
                position = DataHelper.ToArray(transform.localPosition);
            position[0] = (float)Math.Round(position[0], 2);
            position[1] = (float)Math.Round(position[1], 2);
            position[2] = (float)Math.Round(position[2], 2);
            objectsList.Add(position);
        }
		if (rotationSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            float[] rotation = new float[0];
            if (rotationSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                rotation = DataHelper.ToArray(transform.rotation);
            else
                rotation = DataHelper.ToArray(transform.localRotation);
            rotation[0] = (float)Math.Round(rotation[0], 2);
            rotation[1] = (float)Math.Round(rotation[1], 2);
            rotation[2] = (float)Math.Round(rotation[2], 2);
            rotation[3] = (float)Math.Round(rotation[3], 2);
            objectsList.Add(rotation);
        }
        if (scaleSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            float[] scale = new float[0];
            scale = DataHelper.ToArray(transform.localScale);
            scale[0] = (float)Math.Round(scale[0], 2);
            scale[1] = (float)Math.Round(scale[1], 2);
            scale[2] = (float)Math.Round(scale[2], 2);
            objectsList.Add(scale);
        }
        return objectsList;
    }

    public override void ReceiveData(object data)
    {
        // Expects a list whose entries are themselves List<object>, so each component goes through
        // Convert.ToSingle.
        List<object> objectsList = data as List<object>;
        if (positionSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            // A packet with too few slots leaves the previous target for that channel unchanged.
            if (sendMask[DataType.Position] < objectsList.Count)
            {
                List<object> positionData = objectsList[sendMask[DataType.Position]] as List<object>;
                float x = Convert.ToSingle(positionData[0]);
                float y = Convert.ToSingle(positionData[1]);
                float z = Convert.ToSingle(positionData[2]);
				// The old target is saved before it is overwritten so their difference gives the
				// last movement step.
				lastPosition = syncEndPosition;
                syncEndPosition = new Vector3(x, y, z);
            }

            // Runs even when no new position arrived; with the default of 3, a squared gap of 9 or
            // more snaps the position instead of interpolating.
            if (positionSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
            {
                if ((transform.position - syncEndPosition).sqrMagnitude >= teleportDistance * teleportDistance)
                    transform.position = syncEndPosition;
            }
            else
            {
                if ((transform.localPosition - syncEndPosition).sqrMagnitude >= teleportDistance * teleportDistance)
                    transform.localPosition = syncEndPosition;
            }
        }

        if (rotationSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            if (sendMask[DataType.Rotation] < objectsList.Count)
            {
                List<object> rotationData = objectsList[sendMask[DataType.Rotation]] as List<object>;
                float x = Convert.ToSingle(rotationData[0]);
                float y = Convert.ToSingle(rotationData[1]);
                float z = Convert.ToSingle(rotationData[2]);
                float w = Convert.ToSingle(rotationData[3]);
                syncEndRotation = new Quaternion(x, y, z, w);

            }
        }
        if (scaleSyncType != InterpolationTypeEnum.DontSynchrozize)
        {
            if (sendMask[DataType.Scale] < objectsList.Count)
            {
                List<object> scaleData = objectsList[sendMask[DataType.Scale]] as List<object>;
                float x = Convert.ToSingle(scaleData[0]);
                float y = Convert.ToSingle(scaleData[1]);
                float z = Convert.ToSingle(scaleData[2]);
                syncEndScale = new Vector3(x, y, z);
            }
        }
        // Every packet restarts both the pause timer and the extrapolation clock.
        lastReceiveTime = Time.time;
    }

    private void FixedUpdate()
    {
        // Zero means no packet has arrived yet or the view is paused, and no interpolation happens
        // until a new time is set.
        if (lastReceiveTime == 0)
            return;
        float pauseTimeout = 2;
        // For example, if the last packet arrived at t=10, syncing pauses at t=12.
        if (Time.time - lastReceiveTime >= pauseTimeout)
        {
            Pause();
            return;
        }
        SynchronizePosition();
        SynchronizeRotation();
        SynchronizeScale();
	}

    private void SynchronizeScale()
    {
        // Scale is assigned directly, without interpolation.
        if (!isMine)
        {
            if (scaleSyncType != InterpolationTypeEnum.DontSynchrozize)
            {
                transform.localScale = syncEndScale;
            }
        }
    }

    private void SynchronizePosition()
    {
        if (!isMine)
        {
            switch (positionSyncType)
            {
                case InterpolationTypeEnum.Lerp:
                    if (positionSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                    {
                        // The target is pushed past the last packet; for example, last (0,0,0),
                        // end (1,0,0), 0.5 s elapsed gives x = 1 + 1·2·1.5 = 4, and the position
                        // moves 10% toward it each step. Local space uses no extrapolation.
                        transform.position = Vector3.Lerp(transform.position, syncEndPosition + (syncEndPosition - lastPosition) * positionExtrapolation * (1 + (Time.time - lastReceiveTime)), positionInterpolation);
                    }
                    else
                    {
                        transform.localPosition = Vector3.Lerp(transform.localPosition, syncEndPosition, positionInterpolation);
                    }
                    break;
                // Vector3.Slerp blends direction around the origin and length separately, so the
                // path curves rather than running straight.
                case InterpolationTypeEnum.Slerp:
                    if (positionSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                        transform.position = Vector3.Slerp(transform.position, syncEndPosition, positionInterpolation);
                    else
                        transform.localPosition = Vector3.Slerp(transform.localPosition, syncEndPosition, positionInterpolation);
                    break;
            }
        }
    }

    private void SynchronizeRotation()
    {
        if (!isMine)
        {
            switch (rotationSyncType)
            {
                case InterpolationTypeEnum.Lerp:
                    if (rotationSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                    {
                        transform.rotation = Quaternion.Lerp(transform.rotation, syncEndRotation, rotationInterpolation);
                        if (rotationInterpolation >= 1)
                            transform.rotation = syncEndRotation;
                    }
                    else
                    {
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, syncEndRotation, rotationInterpolation);
                        if (rotationInterpolation >= 1)
                            transform.localRotation = syncEndRotation;
                    }
                    break;
                case InterpolationTypeEnum.Slerp:
                    if (rotationSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
                        transform.rotation = Quaternion.Slerp(transform.rotation, syncEndRotation, rotationInterpolation);
                    else
                        transform.localRotation = Quaternion.Slerp(transform.localRotation, syncEndRotation, rotationInterpolation);
                    break;
            }
        }
    }

    /// <summary>
    /// Snaps only the position to the latest target; rotation and scale are left unchanged.
    /// </summary>
    public void TeleportToCurrent()
    {
        if (positionSpace == CoordinatesSpaceTypeEnum.Space.WorldSpace)
            transform.position = syncEndPosition;
        else
            transform.localPosition = syncEndPosition;
    }

    /// <summary>
    /// Zeroes the elapsed-time part of extrapolation and also ends a pause, because the time
    /// becomes nonzero.
    /// </summary>
    public void ResetExtrapolation()
    {
        lastReceiveTime = Time.time;
    }

    /// <summary>
    /// Zero stops FixedUpdate syncing until the next packet arrives.
    /// </summary>
    private void Pause()
    {
        lastReceiveTime = 0;
    }
}

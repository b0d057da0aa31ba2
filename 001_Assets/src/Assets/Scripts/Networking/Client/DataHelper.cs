using UnityEngine;

public static class DataHelper
{
	public static float[] ToArray(this Vector3 vector)
	{
		return new float[] { vector.x, vector.y, vector.z };
	}

	public static float[] ToArray(this Quaternion vector)
	{
		return new float[] { vector.x, vector.y, vector.z, vector.w };
	}


	public static Vector3 ToVector3(this object vector)
	{
		float[] array = vector as float[];

		return new Vector3((float)array[0], (float)array[1], (float)array[2]);
	}

	public static Quaternion ToQuaternion(this object vector)
	{
		float[] array = vector as float[];

		return new Quaternion((float)array[0], (float)array[1], (float)array[2], (float)array[3]);
	}
}

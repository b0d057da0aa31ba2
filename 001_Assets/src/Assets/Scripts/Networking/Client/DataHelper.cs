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

		return new Vector3(array[0], array[1], array[2]);
	}

	public static Quaternion ToQuaternion(this object vector)
	{
		float[] array = vector as float[];

		return new Quaternion(array[0], array[1], array[2], array[3]);
	}
}

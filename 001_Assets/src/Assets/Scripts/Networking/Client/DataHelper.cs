/*
 * Extension methods that turn Vector3 and Quaternion into float arrays of x, y, z (and w) and back
 * again, for object-typed data.
 */
using UnityEngine;

public static class DataHelper
{
	public static float[] ToArray(this Vector3 vector)
	{
		return new float[] { vector.x, vector.y, vector.z };
	}

	public static float[] ToArray(this Quaternion quaternion)
	{
		return new float[] { quaternion.x, quaternion.y, quaternion.z, quaternion.w };
	}


	public static Vector3 ToVector3(this object vector)
	{
		// Any value other than a float[] becomes null and throws below, and so does an array that
		// is too short.
		float[] components = vector as float[];

		return new Vector3(components[0], components[1], components[2]);
	}

	public static Quaternion ToQuaternion(this object vector)
	{
		float[] components = vector as float[];

		return new Quaternion(components[0], components[1], components[2], components[3]);
	}
}

using UnityEngine;

public class CoordinatesSpaceTypeEnum
{
	public enum Space
	{
		Global = 0,
		Local = 1
	}
}

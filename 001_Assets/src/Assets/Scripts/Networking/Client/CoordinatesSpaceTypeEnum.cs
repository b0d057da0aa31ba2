/*
 * Coordinate space choice: Global and WorldSpace both equal 0, and Local is 1.
 */
using UnityEngine;

public class CoordinatesSpaceTypeEnum
{
	public enum Space
	{
		Global = 0,
		WorldSpace = Global,
		Local = 1
	}
}

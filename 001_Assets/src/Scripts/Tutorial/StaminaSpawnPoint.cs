/*
 * Spawn point that restores a fraction (0 to 1) of the local character's stamina before running
 * the base behaviour.
 */
using UnityEngine;

public class StaminaSpawnPoint : BaseSpawnPoint
{
	[SerializeField]
	[Range(0, 1)]
	private float staminaRestoreValue;

	protected override void OnMyCharEntered(Character myChar)
	{
		SprintHandler sprintHandler = myChar.GetComponent<SprintHandler>();
		sprintHandler.RestoreStaminaPercent(staminaRestoreValue);
		base.OnMyCharEntered(myChar);
	}
}

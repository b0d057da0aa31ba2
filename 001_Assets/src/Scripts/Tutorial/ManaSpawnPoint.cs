/*
 * On entry, adds manaCharge (1 by default) to a locally owned character's mana, then runs the base
 * handling.
 */
using UnityEngine;

public class ManaSpawnPoint : BaseSpawnPoint
{
	[SerializeField]
	private int manaCharge = 1;

	protected override void OnMyCharEntered(Character myChar)
	{
		if (myChar.GetComponent<NetworkView>().IsMine)
		{
			myChar.GetComponent<ManaHandler>().AddManaCharge(manaCharge);
		}
		base.OnMyCharEntered(myChar);
	}
}

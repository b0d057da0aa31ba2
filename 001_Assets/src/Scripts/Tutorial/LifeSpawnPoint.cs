
/// <summary>
/// When the locally owned character enters, restores its lives to default, then runs the base
/// handling.
/// </summary>
public class LifeSpawnPoint : BaseSpawnPoint
{
	protected override void OnMyCharEntered(Character myChar)
	{
		if (myChar.GetComponent<NetworkView>().IsMine)
		{
			myChar.GetComponent<LifeHandler>().RestoreLifesToDefault();
		}
		base.OnMyCharEntered(myChar);
	}
}

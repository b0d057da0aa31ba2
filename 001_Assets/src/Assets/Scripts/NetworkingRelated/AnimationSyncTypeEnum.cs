/// <summary>
/// Ways animation state is synced; Discrete is the only one.
/// </summary>
public enum AnimationSyncTypeEnum
{
    Discrete
}

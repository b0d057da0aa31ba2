public enum AnimationSyncTypeEnum
{
    Discrete,
    Continuous
}

using UnityEngine;

public class PushSettings : MonoBehaviour
{
    // The short form the main menu compares with: no push is pending.
    public static class Type
    {
        public const PushTypeEnum ShortType = PushTypeEnum.None;
    }

    public PushTypeEnum PushType;
}

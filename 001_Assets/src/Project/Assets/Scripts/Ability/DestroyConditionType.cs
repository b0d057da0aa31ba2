/*
 * Enumerates five destroy conditions, Ability plus four movement actions, valued 0 to 4.
 */
using UnityEngine;

public enum DestroyConditionType
{
    Ability,
    Sprint,
    Run,
    Jump,
    Tackle
}

/*
 * Contract for an ability holder: detach one ability and return the current GameObject.
 */
using UnityEngine;

public interface IAbilityListContainer
{
    void RemoveListener(AbilityBehaviour ability);
    GameObject GetCurrent();
}

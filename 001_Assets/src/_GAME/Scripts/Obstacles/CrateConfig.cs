using System;
using System.Collections.Generic;

[Serializable]
public class CrateConfig
{
    public List<StunConditionType> conditionToStun = new List<StunConditionType>();
    public List<DestroyConditionType> conditionsToDestroy = new List<DestroyConditionType>();
    public float explosionForce = 10f;
}

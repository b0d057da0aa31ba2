/*
 * Base class for a networked ability. Subclasses override ApplySettings, Use and ReceiveAction,
 * which do nothing here. A stop message by default tears the ability down: Destroy removes it from
 * its listener container and then destroys its game object. SendAbilityAnaliticsEvent reports an
 * ability type and collision type as a DevToDev custom event.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBehaviour : NetworkViewBehaviour
{
    public IAbilityListContainer behaviour;
    public AbilityType abilityType;

    protected virtual void ApplySettings()
    {
    }

    public virtual void Use(int? useWithId)
    {
    }

    public virtual void Destroy()
    {
        behaviour.RemoveListener(this);
        Destroy(gameObject);
    }

    public virtual void ReceiveAction(Dictionary<byte, object> parameters)
    {
    }

    public virtual void ReceiveStop(Dictionary<byte, object> parameters)
    {
        Destroy();
    }

    protected void SendAbilityAnaliticsEvent(AbilityType type, AbilityView.AbilityCollisionType collisionType)
    {
        DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
        eventParams.AddParam("Ability", type.ToString());
        eventParams.AddParam("Collision", collisionType.ToString());
        DevToDev.Analytics.CustomEvent("OnAbilityUsed", eventParams);
    }
}

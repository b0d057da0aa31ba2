/*
 * Shows the immortality effect once per immortal period. When LifeHandler reports immortality and
 * the flag allows it, the code sends the remaining time over the network and spawns the
 * Immortality resource as a child, which is destroyed when immortality ends.
 */
using UnityEngine;

class ImmortalityHandler : CharacterComponentHandler
{
    LifeHandler lifeHandler;
    private bool canShowText;

    public void Awake()
    {
        lifeHandler = GetComponent<LifeHandler>();
    }
    
    public void Proceed()
    {
        if (lifeHandler.isImmortal && canShowText)
        {
            Singleton<NetworkingBase>.Instance.SendImmortalityTimeEnd(lifeHandler.GetImmortalityEndTime());
            canShowText = false;
            GameObject sfxObject = Instantiate(Resources.Load("Immortality"), transform.position, Quaternion.identity) as GameObject;
            sfxObject.transform.SetParent(transform);
            Destroy(sfxObject, lifeHandler.GetImmortalityEndTime());
        }

        // The flag starts false and is set again only after a call sees the character mortal, so
        // nothing is shown until then.
        if (!lifeHandler.isImmortal)
        {
            canShowText = true;
        }
    }
}

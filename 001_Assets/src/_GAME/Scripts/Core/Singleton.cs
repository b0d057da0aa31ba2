/*
 * Gives lazy, cached access to one component of type T. It uses the first active instance found in
 * the scene, otherwise a copy of the Resources prefab named exactly like the type, otherwise null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            if (instance == null)
            {
                var singletonPrefab = Resources.Load(typeof(T).Name);
                if (singletonPrefab != null)
                {
                    instance = (Instantiate(singletonPrefab) as GameObject).GetComponent<T>();
                }
            }

            return instance;
        }
    }

    protected Singleton()
    {
    }
}

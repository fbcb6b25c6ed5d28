/*
 * Generic base for one-per-scene components. inst returns the cached instance and otherwise
 * searches the scene for the first active object of type T, returning null if there is none.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;
    
    public static T inst
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
            }
            
            return instance;
        }
    }

    void Awake()
    {
        // Caches this object's own component so later lookups skip the scene search.
        instance = gameObject.GetComponent<T>();
    }
}

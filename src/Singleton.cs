using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// The awoken instance. Where none has woken yet, or the cached one was destroyed, it is looked up
    /// in the scene, so another script's Awake can reach it.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }

    public virtual void Awake()
    {
        instance = this as T;
    }
}

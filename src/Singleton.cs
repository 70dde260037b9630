using UnityEngine;

/// <summary>
/// Base of the game's single-instance components. The first instance that wakes becomes Instance;
/// when none has woken yet, Instance is looked up in the scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Object.FindObjectOfType(typeof(T));
            }
            return _instance;
        }
        set { _instance = value; }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}

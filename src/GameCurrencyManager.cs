/*
 * Keeps a single GameCurrencyManager alive across scene loads. The instance is found lazily with
 * FindObjectOfType, and Awake destroys any later object once another one already holds the
 * instance.
 */
using UnityEngine;

public class GameCurrencyManager : MonoBehaviour
{

    private static GameCurrencyManager _instance;
    public static GameCurrencyManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameCurrencyManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = FindObjectOfType<GameCurrencyManager>();
            DontDestroyOnLoad(this.gameObject);
        }
    }
}

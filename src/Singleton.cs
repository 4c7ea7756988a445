using UnityEngine;

/// <summary>
/// One T for the whole game, made on first use and kept across scene loads.
/// </summary>
public class Singleton<T> where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                Object.DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}

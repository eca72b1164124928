using UnityEngine;

/// <summary>
/// The scene's one object of T, found or created on first use, and found again after the scene changes.
/// </summary>
public class Singleton<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public bool isSingletonObject
    {
        get { return true; }
    }
}

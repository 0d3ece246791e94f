using UnityEngine;

/// <summary>
/// Base of the scene managers. Instance finds the scene's object of type T and keeps it; once that
/// object is destroyed it counts as null, so after a scene load the new scene's object is found.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}

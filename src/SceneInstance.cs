using UnityEngine;

/// <summary>
/// The one object of T in the current scene. A subclass sets instance in its Awake; until then,
/// or once that object is destroyed, Instance looks the object up in the scene.
/// </summary>
public class SceneInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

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

/*
 * Base of the game's component singletons. inst finds the component in the scene, or creates a
 * GameObject named after the class holding it. Exist() tells whether one is there without creating
 * it. When the object is destroyed, Release() lets the subclass drop its listeners and references.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _inst = null;

    public static T inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(T)) as T;
                if (_inst == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _inst = go.AddComponent<T>();
                }
            }
            return _inst;
        }
    }

    public static bool Exist()
    {
        if (_inst == null)
        {
            _inst = FindObjectOfType(typeof(T)) as T;
        }
        return _inst != null;
    }

    public virtual void Release()
    {
    }

    protected virtual void OnDestroy()
    {
        if ((object)_inst == (object)this)
        {
            _inst = null;
        }
        Release();
    }
}

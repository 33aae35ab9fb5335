/*
 * Reading Instance first creates a GameObject named after T, adds T and calls InternalInit; a
 * destroyed instance compares equal to null, so the next read recreates it.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour单例 首次访问时创建以T命名的物体并挂上组件
/// </summary>
public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                _instance.InternalInit();
            }

            return _instance;
        }
    }

    protected virtual void InternalInit()
    {
    }
}

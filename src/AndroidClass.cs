/*
 * Subclasses reach the current Android activity through CurrentActivity, which fetches
 * UnityPlayer's static currentActivity on first read and reuses it afterwards.
 */
using UnityEngine;

/// <summary>
/// 安卓桥接基类
/// </summary>
public class AndroidClass
{
    private static AndroidJavaObject _currentActivity;

    protected static AndroidJavaObject CurrentActivity
    {
        get
        {
            if (_currentActivity == null)
            {
                _currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            }

            return _currentActivity;
        }
    }
}

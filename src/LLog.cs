/*
 * Wraps a message in a green or red rich-text color tag and logs it through Debug.Log.
 */
using UnityEngine;

/// <summary>
/// 彩色日志
/// </summary>
public static class LLog
{
    public static void LogGreen(string msg)
    {
        Debug.Log("<color=green>" + msg + "</color>");
    }

    public static void LogRed(string msg)
    {
        Debug.Log("<color=red>" + msg + "</color>");
    }
}

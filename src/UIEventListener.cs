/*
 * Keeps one click callback per object: Get returns the listener already there or adds one,
 * SetOnClick replaces the previous callback, and a pointer click invokes it if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI点击监听 一个物体一个
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler
{
    private Action _onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }

        return listener;
    }

    /// <summary>
    /// 替换点击回调
    /// </summary>
    public void SetOnClick(Action onClick)
    {
        _onClick = onClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _onClick?.Invoke();
    }
}

using UnityEngine;

/// <summary>
/// 平台配置
/// </summary>
public class PlatformSO : ScriptableObject
{
    public SDKConfig current;
}

/// <summary>
/// 发布版本 决定配置地址
/// </summary>
public enum SDKManagerUrlMode
{
    Debug,
    Release,
}

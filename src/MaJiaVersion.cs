/// <summary>
/// 马甲版本
/// </summary>
public enum MaJiaVersion
{
    XRTX,
}

/// <summary>
/// 渠道
/// </summary>
public enum QuDaoType
{
    Default,
}

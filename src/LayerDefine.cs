/// <summary>
/// 层级定义
/// </summary>
public class LayerDefine
{
    /// <summary>
    /// Layer name used for UI objects.
    /// </summary>
    public static string UI = "UI";
}

/*
 * initialize makes a Lua environment, adds the loader reading modules through ResManager, then
 * requires main, which that loader must serve.
 */
using XLua;

/// <summary>
/// lua虚拟机 脚本从资源包读取
/// </summary>
public class luaSvrManagerNew : SingletonMono<luaSvrManagerNew>
{
    private LuaEnv _luaEnv;

    public void initialize()
    {
        _luaEnv = new LuaEnv();
        _luaEnv.AddLoader(LoadLua);
        _luaEnv.DoString("require 'main'");
    }

    /// <summary>
    /// require的模块名 点号为文件夹
    /// </summary>
    private byte[] LoadLua(ref string filepath)
    {
        // So require 'ui.login' asks for LuaAssetFolder + "/ui/login.lua".
        return ResManager.Instance.LoadLuaFileBytes(ResDefine.LuaAssetFolder + "/" + filepath.Replace('.', '/') + ".lua");
    }
}

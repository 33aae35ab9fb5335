/*
 * Holds the path and name constants that the resource loaders build their asset paths from.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Object = UnityEngine.Object;

public class ResDefine
{

    public const string IgnoreAsset = "__ignore";

    public static string LuaAssetFolder = "Assets/luaScripts";

    public static string LuaAssetBundleName = "LuaData";

    public static string ConfigFolder = "Assets/Res/Config";
    /// <summary>
    /// 音频资源文件夹
    /// </summary>
    public static string SoundFolder = "Assets/Res/Sounds";

    /// <summary>
    /// BGM文件夹
    /// </summary>
    public static string BgmFolder = SoundFolder + "/BGM";

    /// <summary>
    /// 音效文件夹
    /// </summary>
    public static string EffectSoundFolder = SoundFolder + "/Effect";
    
    public static string UIAtlasFolder = "Assets/Res/UIAtlas";

    /// <summary>
    /// The package name that ResManager.ResetPackage creates and that editor simulation builds
    /// from.
    /// </summary>
    public static string DefaultPackage = "Default";

    /// <summary>
    /// LoadScene prefixes scene names with this, so "Main" becomes "Assets/Main".
    /// </summary>
    public static string ResScenePath = "Assets";

    /// <summary>
    /// GrayCtrl appends "/UI_Default_Gray.mat" to this folder.
    /// </summary>
    public static string Material = "Assets/Res/Mat";


}

/*
 * Holds the build settings asset, loaded once from Resources by GetSO and cached in a static
 * field. From the build variant in maJiaVersion and the two download roots it builds config and
 * hot-update addresses, choosing between release and debug roots by mode. The variant name is used
 * upper-cased in addresses and lower-cased for apkName.
 */
using UnityEngine;

public class SDKConfigSO : ScriptableObject
{
    [Header("当前平台")]
    public PlatformSO platformSO;
    [Header("渠道")]
    public QuDaoType quDaoType;
    
    [Header("发布版本")]
    public SDKManagerUrlMode mode;
    [Header("游戏特殊版本")]
    public SpecialVersion specialVersion;
    
    
    [Header("资源模式")]
    public UGUIStartGame.RUN_MODE runMode;
    [Header("马甲版本")]
    public MaJiaVersion maJiaVersion;
    
    public string downloadUrl = "http://download.example/Game/";
    public string debugDownloadUrl = ""; //resShare
    
    
    public SDKConfig Current
    {
        get { return platformSO.current; }
    }

    public string apkName
    {
        get
        {
            return maJiaVersion.ToString().ToLower();
        }
    }

    public bool isKXCT
    {
        get
        {
            // True only for the XRTX variant.
            return maJiaVersion == MaJiaVersion.XRTX;
        }
    }
    
    private static SDKConfigSO _so;
    #region  拼接字符串
    /// <summary>
    /// 默认测试线配置
    /// </summary> 
    public string generalConfigUrl
    {
        get
        {
            // Release mode picks the release root; every other mode value uses the debug root.
            if (mode == SDKManagerUrlMode.Release)
            {
                return releaseGeneralConfigUrl;
            }
            else
            {
                return debugGeneralConfigUrl;
            }
        }
    }
    
    private string configFolderUrl
    {
        get
        {
            // For variant XRTX this gives downloadUrl + "XRTX_Config/".
            return downloadUrl + maJiaVersion.ToString().ToUpper()  + "_Config/";
            
        }
    }

    private string releaseGeneralConfigUrl
    {
        get
        {
            //配置地址
            return configFolderUrl + "/" + maJiaVersion.ToString().ToUpper()  + "_onlineConfig.json";
        }
    }
    
    
    private string debugConfigFolderUrl
    {
        get
        {
            return debugDownloadUrl + maJiaVersion.ToString().ToUpper() + "_Config/";
        }
    }

    private string debugGeneralConfigUrl
    {
        get
        {
            return debugConfigFolderUrl + "/" + maJiaVersion.ToString().ToUpper() + "_onlineConfig.json";
        }
    }

    public string DebugHotUpdateUrl
    {
        get
        {
            // For XRTX this gives debugDownloadUrl + "XRTX_HotUpdate".
            return debugDownloadUrl + maJiaVersion.ToString().ToUpper() + "_HotUpdate";
        }
    }

    public string ReleaseHotUpdateUrl
    {
        get
        {
            return downloadUrl + maJiaVersion.ToString().ToUpper()  + "_HotUpdate";
        }
    }
    
    private string OnlineConfigRelease()
    {
        return "Release配置:" + releaseGeneralConfigUrl + "\n热更新配置:" + ReleaseHotUpdateUrl;
    }
    
    private string OnlineConfigDebug()
    {
        return "Debug配置:" + debugGeneralConfigUrl + "\n热更新配置:" + DebugHotUpdateUrl;
    }
    #endregion
    
    public static SDKConfigSO GetSO()
    {
        // The asset must be named "SDKConfigSO" under a Resources folder; once it is found, later
        // calls reuse the cached instance.
        if (_so == null)
        {
            _so = Resources.Load<SDKConfigSO>("SDKConfigSO");
        }

        return _so;
    }
}

/*
 * Checks the SDK settings asset, the native SDK bridge, deep link handling and the remote service
 * URLs of the start-up code. Settings come from one shared instance whose URLs are derived from
 * the version and the selected mode. The bridge test reads the captured log, where each call
 * appears as a method on the current activity with its arguments. Deep link tests clear the
 * manager's static Instance through reflection, so each case acts as a cold start.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using YooAsset;

/// <summary>The SDK settings, the Kuaishou bridge and deep links.</summary>
public class SdkTests
{
    [Fact]
    public void Settings_LoadOnceAndBuildTheUrlsOfEachMode()
    {
        var so = SDKConfigSO.GetSO();
        // GetSO returns the same instance on every call, so the settings are loaded only once.
        Assert.Same(so, SDKConfigSO.GetSO());
        Assert.Equal(1, so.Current.quDaoID);
        Assert.Equal("xrtx", so.apkName);
        Assert.True(so.isKXCT);
        Assert.Equal(UGUIStartGame.RUN_MODE.Develope, so.runMode);

        // With mode left at its default, the config URL uses debugDownloadUrl, and the expected
        // value keeps the double slash after the config folder.
        var made = new SDKConfigSO { maJiaVersion = MaJiaVersion.XRTX, downloadUrl = "http://r/", debugDownloadUrl = "http://d/" };
        Assert.Equal("http://d/XRTX_Config//XRTX_onlineConfig.json", made.generalConfigUrl);
        // Switching to Release moves the config URL to downloadUrl, while each hot-update URL
        // stays tied to its own host whatever the mode.
        made.mode = SDKManagerUrlMode.Release;
        Assert.Equal("http://r/XRTX_Config//XRTX_onlineConfig.json", made.generalConfigUrl);
        Assert.Equal("http://d/XRTX_HotUpdate", made.DebugHotUpdateUrl);
        Assert.Equal("http://r/XRTX_HotUpdate", made.ReleaseHotUpdateUrl);
    }

    [Fact]
    public void Kuaishou_CallsReachTheActivityWithTheirArguments()
    {
        string log = Engine.Capture(() =>
        {
            SDK_Kuaishou.Init("channel7");
            SDK_Kuaishou.RegisterSucc();
            SDK_Kuaishou.PurchaseCall(6);
        });
        // Init stores the channel it was given, and the log shows that channel passed as the third
        // argument, after the app id and the apk name.
        Assert.Equal("channel7", SDK_Kuaishou.InitChannel);
        Assert.Contains("currentActivity.SDKKuaishou_init(YOUR_KUAISHOU_APP_ID, xrtx, channel7)", log);
        Assert.Contains("currentActivity.SDKKuaishou_OnRegister()", log);
        Assert.Contains("currentActivity.SDKKuaishou_OnPay(6)", log);
    }

    [Fact]
    public void DeepLinks_KeepTheLaunchUrlThenLaterLinksWithOneManager()
    {
        var first = NewManager("game://launch");
        Assert.Equal("game://launch", first.deeplinkURL);
        // A link opened while the app is running replaces the stored URL on the existing manager.
        Application.OpenDeepLink("game://later");
        Assert.Equal("game://later", first.deeplinkURL);

        var second = new GameObject("second").AddComponent<ProcessDeepLinkMngr>();
        // A second manager destroys itself and leaves the first as Instance, and Unity's == null
        // check reports the destroyed component.
        Assert.True(second == null);
        Assert.Same(first, ProcessDeepLinkMngr.Instance);

        // An empty launch URL is stored as "[None]".
        Assert.Equal("[None]", NewManager("").deeplinkURL);
    }

    [Fact]
    public void RemoteServices_MainUrlUsesTheDefaultHost()
    {
        // RemoteServices is a private nested type of UGUIStartGame, so reflection builds it from
        // the main and fallback hosts; each URL is the host, a slash and the file name.
        var type = typeof(UGUIStartGame).GetNestedType("RemoteServices", BindingFlags.NonPublic);
        var services = (IRemoteServices)Activator.CreateInstance(type, "http://main", "http://fallback");
        Assert.Equal("http://main/a.bundle", services.GetRemoteMainURL("a.bundle"));
        Assert.Equal("http://fallback/a.bundle", services.GetRemoteFallbackURL("a.bundle"));
    }

    /// <summary>A cold start: no manager yet, launched with the given URL.</summary>
    private static ProcessDeepLinkMngr NewManager(string launchUrl)
    {
        // Clearing the static Instance lets the next AddComponent register as a new manager.
        typeof(ProcessDeepLinkMngr).GetProperty("Instance").SetValue(null, null);
        // The URL is set before AddComponent, because the manager has already taken the launch URL
        // once it has been added.
        Application.absoluteURL = launchUrl;
        return new GameObject("deeplink").AddComponent<ProcessDeepLinkMngr>();
    }
}

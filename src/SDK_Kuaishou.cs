/*
 * Static wrappers that call Java methods on the current Android activity for the Kuaishou SDK.
 * Init stores the channel so InitChannel can return it, and the pay call passes the price as a
 * decimal string.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SDK_Kuaishou : AndroidClass
{
    
    private static string appid = "YOUR_KUAISHOU_APP_ID";
    private static string appName = "xrtx";
    private static string _initChannel;

    public static string InitChannel
    {
        get => _initChannel;
    }

    public static void Init(string channel)
    {
        _initChannel = channel;
        Debug.LogError("初始化快手:" + appid + "  " + appName + "  " +  channel);
        CurrentActivity.Call("SDKKuaishou_init", appid, appName, channel);
    }

    public static void RegisterSucc()
    {
        CurrentActivity.Call("SDKKuaishou_OnRegister");
    }

    public static void PurchaseCall(int price)
    {
        CurrentActivity.Call("SDKKuaishou_OnPay",  price.ToString());
    }
}

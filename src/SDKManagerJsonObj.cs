using UnityEngine;
using UnityEngine.Networking;

public class SDKManagerJsonObj
{
    /// <summary>
    /// 快速登录
    /// </summary>
    public string FastLoginURL;
    /// <summary>
    /// 微信登录
    /// </summary>
    public string WxLoginUrl;
    /// <summary>
    /// 快速登录
    /// </summary>
    public string AutoLoginUrl;//实名认证
    public string RealNameUrl;
    public string WxAppId;
    public string WxPartnerId;
    public string WxPayAppId;
    public string WxExtMinProgUserName;
    /// <summary>
    /// Pay pages are appended to this base, e.g. PlatformPayUrl + "PayWx.asp?".
    /// </summary>
    public string PlatformPayUrl;//微信和支付宝支付url，使用方法,platformPayUrl + "PayWx.asp?"，platformPayUrl + "PayAliPay.asp?"
}

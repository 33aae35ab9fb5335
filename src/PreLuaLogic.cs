/*
 * Runs the startup screens shown before Lua starts: a consent panel with agree, quit, privacy and
 * user-agreement buttons, and a notice panel with one optional button. Consent is stored in
 * PlayerPrefs under a key built from the configured build variant, so each variant tracks its own
 * consent. Awake wires the buttons and shows the consent panel only when no stored consent is
 * found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 在phase2之前 lua开始跑之前的逻辑
/// </summary>
public class PreLuaLogic : MonoBehaviour
{
    [Header("默认弹出的协议面板")]
    [SerializeField] private GameObject _tipForAgreement;
    
    [Header("同意按钮")]
    [SerializeField] private GameObject _tipCloseBtn;
    
    [Header("退出按钮")]
    [SerializeField] private GameObject _tipQuitBtn;
    
    [Header("隐私协议")]
    [SerializeField] private GameObject _privacyGo;
    
    [Header("隐私协议入口")]
    [SerializeField] private GameObject _privacyBtnGo;
    
    [Header("用户协议")]
    [SerializeField] private GameObject _userGo;
    
    [Header("用户协议入口")]
    [SerializeField] private GameObject _userBtnGo;
    
                             [Header("游戏物体")][SerializeField] private GameObject _tipGo;
    
                             [Header("文本")][SerializeField] private Text        _contentLabel;
                             [Header("按钮")][SerializeField] private Button      _btn;

    /// <summary>
    /// For example, a maJiaVersion of XRTX gives the key "XRTX_AgreeCheck".
    /// </summary>
    private string AgreeCheck
    {
        get
        {
            SDKConfigSO so = SDKConfigSO.GetSO();
            return String.Format("{0}_{1}", so.maJiaVersion, "AgreeCheck");
        }
    }
    
    private void Awake()
    {
        UIEventListener.Get(_tipCloseBtn).SetOnClick(() =>
        {
            Debug.Log("同意协议，直接删除自己这些东西了..");
            // Consent is stored so the next launch skips the panel; the game is started before the
            // panel is hidden.
            PlayerPrefs.SetInt(AgreeCheck, 1);
            GameStart.Instance.StartGame();
            _tipForAgreement.SetActive(false);
        });
        
        UIEventListener.Get(_tipQuitBtn).SetOnClick(() =>
        {
            Application.Quit();
        });
        
        // The panel and its first child are both activated, so the content shows even if that
        // child was left inactive.
        UIEventListener.Get(_privacyBtnGo).SetOnClick(() =>
        {
            _privacyGo.SetActive(true);
            _privacyGo.transform.GetChild(0).gameObject.SetActive(true);
        });
        
        UIEventListener.Get(_userBtnGo).SetOnClick(() =>
        {
            _userGo.SetActive(true);
            _userGo.transform.GetChild(0).gameObject.SetActive(true);
        });
        
        //判断已同意与否
        var isAgree = IsAgree();
        _tipForAgreement.SetActive(!isAgree);
    }
    
    
    /// <summary>
    /// 是否同意 马甲判断
    /// </summary>
    /// <returns></returns>
    public bool IsAgree()
    {
        // Any stored value other than 1 counts as not agreed, as does a missing key.
        return PlayerPrefs.HasKey(AgreeCheck) && PlayerPrefs.GetInt(AgreeCheck) == 1;
    }

    
    
    /// <summary>
    /// 公告判断
    /// </summary>
    /// <param name="content"></param>
    /// <param name="btn"></param>
    /// <param name="callback"></param>
    public void ShowPanelTipWithBtn(string content, string btn, Action callback)
    {
        // An empty or null content hides the notice object, and an empty button text hides the
        // button, so one call can show text only, a button only, or both.
        _tipGo.SetActive(!string.IsNullOrEmpty(content));
        _contentLabel.text = content;
        _btn.gameObject.SetActive(!string.IsNullOrEmpty(btn));
        _btn.GetComponentInChildren<Text>().text = btn;
        // The callback is registered on the button on every call, and a null callback is allowed
        // because it is invoked with ?.
        UIEventListener.Get(_btn.gameObject).SetOnClick(() =>
        {
            callback?.Invoke();
        });
    }
}

/*
 * Awake publishes this component as Instance; Start calls StartGame at once if PreLuaLogic reports
 * an earlier agreement, otherwise StartGame is left to outside callers through Instance.
 */
using UnityEngine;

/// <summary>
/// 启动场景入口 同意协议后进入phase2
/// </summary>
public class GameStart : MonoBehaviour
{
    public static GameStart Instance { get; private set; }

    [Header("协议逻辑")]
    [SerializeField] private PreLuaLogic _preLuaLogic;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        //已同意过协议 不会再有点击 直接开始
        if (_preLuaLogic.IsAgree())
        {
            StartGame();
        }
    }

    /// <summary>
    /// phase2 资源包初始化后启动lua
    /// </summary>
    public void StartGame()
    {
        // runMode is assigned only after AddComponent returns, so the new component's Awake runs
        // before runMode is set.
        gameObject.AddComponent<UGUIStartGame>().runMode = SDKConfigSO.GetSO().runMode;
    }
}

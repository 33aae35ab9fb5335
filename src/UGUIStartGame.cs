/*
 * Starts the game on launch: Start runs Init, which resets the resource package, initializes it in
 * the mode chosen by runMode, and starts the Lua manager only after initialization succeeds. The
 * RemoteServices class builds file URLs for a main and a fallback host.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Random = UnityEngine.Random;

public class UGUIStartGame : MonoBehaviour
{
    //此类文件由yooasset提供 为补丁获取的辅助脚本
    //使用新的Api （运行模式 默认资源的读取范围）
    public enum RUN_MODE
    {
        Develope = 0, //编辑器模式
        Local,        //本地模式 StreamingAsset 无法热更
        Build         //远端读取 可以热更
    }

    public RUN_MODE runMode;
    
    // Start is called before the first frame update
    private void Start()
    {
        Init().Forget();
    }

    private async UniTask Init()
    {
        // Lua starts only after the package has been initialized, and not after a failed init.
        if (!await InitPackage(this.GetCancellationTokenOnDestroy()))
            return;
        
        // Any failed initialization returns before this line, so Lua never starts on a package
        // that failed to initialize.
        luaSvrManagerNew.Instance.initialize();
    }

    private async UniTask<bool> InitPackage(CancellationToken _token)
    {
        LLog.LogGreen("资源准备");
        
        //重置
        ResManager.Instance.ResetPackage();
        ResourcePackage package = ResManager.Instance.DefaultPackage;

        bool result = true;
        
        // Only Develope and Local are handled here; any other value, Build included, logs an error
        // and returns false.
        switch (runMode)
        {
            //开发环境
            case RUN_MODE.Develope:
                // Editor mode first simulates a build of the default package and gives its
                // manifest path to the initializer.
                var packageRoot = EditorSimulateModeHelper.SimulateBuild(ResDefine.DefaultPackage);
                var editorParameters = new EditorSimulateModeParameters();
                editorParameters.SimulateManifestFilePath = packageRoot;
                var editorOperation = package.InitializeAsync(editorParameters);
                // The wait is tied to this object's lifetime, so destroying it cancels the wait
                // with an exception before the status is checked.
                await editorOperation.ToUniTask().AttachExternalCancellation(_token);
                result = editorOperation.Status == EOperationStatus.Succeed;
                break;
            //stream本地读取
            case RUN_MODE.Local:
                var offlinePlayMode = new OfflinePlayModeParameters();
                var offlineOperation = package.InitializeAsync(offlinePlayMode);
                // This wait is not tied to a cancellation token, unlike the editor branch.
                await offlineOperation;
                result = offlineOperation.Status == EOperationStatus.Succeed;
                break;
            
            default:
                LLog.LogRed("错误的选项！！！！！！！！");
                result = false;
                break;
        }
        return result;
    }
    
    
    /// <summary>
    /// 资源服务器
    /// </summary>
    private class RemoteServices : IRemoteServices
    {
        private readonly string _defaultHostServer;
        private readonly string _fallbackHostServer;

        public RemoteServices(string defaultHostServer, string fallbackHostServer)
        {
            _defaultHostServer = defaultHostServer;
            _fallbackHostServer = fallbackHostServer;
        }

        /// <summary>
        /// The file name is joined to the host with a slash, so host "H" and file "a.bundle" give
        /// "H/a.bundle"; the fallback URL is built the same way.
        /// </summary>
        string IRemoteServices.GetRemoteMainURL(string fileName)
        {
            return $"{_defaultHostServer}/{fileName}";
        }

        string IRemoteServices.GetRemoteFallbackURL(string fileName)
        {
            return $"{_fallbackHostServer}/{fileName}";
        }
    }
}

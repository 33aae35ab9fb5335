/*
 * Wraps one YooAsset package for scenes, assets, Lua files and config text. ResetPackage must run
 * before any load, since every load goes through _defaultPackage, which it creates. Auto-release
 * loads are cached per path in _autoReleaseDict, shared by all callers and freed only through
 * ReleaseRes; manual-release loads return a new handle on each call, which the caller must
 * release. Scenes loaded additively are kept by path so UnloadScene can unload them, and a
 * single-mode load drops every kept handle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Object = UnityEngine.Object;

/// <summary>
/// yooasset 资源管理
/// </summary>
public class ResManager : SingletonMono<ResManager>
{
    private ResourcePackage _defaultPackage;

    public ResourcePackage DefaultPackage => _defaultPackage;
    
    //场景handler缓存
    private Dictionary<string, SceneOperationHandle> _sceneHandleDict = new Dictionary<string, SceneOperationHandle>();
    
    //自动释放的资源缓存
    private Dictionary<string, AssetOperationHandle> _autoReleaseDict = new Dictionary<string, AssetOperationHandle>();
    
    protected override void InternalInit()
    {
        DontDestroyOnLoad(gameObject);
        YooAssets.Initialize();
    }

    /// <summary>
    /// 初始化 清空 所有资源
    /// </summary>
    public void ResetPackage()
    {
        // An existing package is destroyed together with the whole YooAssets system, so earlier
        // handles and the old package are gone before a new one is created.
        if (YooAssets.TryGetPackage(ResDefine.DefaultPackage) != null)
        {
            YooAssets.DestroyPackage(ResDefine.DefaultPackage);
            YooAssets.Destroy();
        }
        
        YooAssets.Initialize();
        _defaultPackage = YooAssets.CreatePackage(ResDefine.DefaultPackage);
        YooAssets.SetDefaultPackage(_defaultPackage);
    }

    #region 场景

    /// <summary>
    /// 场景加载
    /// </summary>
    /// <param name="sceneName">场景名称</param>
    /// <param name="finishCallback">资源加载回调</param>
    /// <param name="loadMode">加载模式</param>
    /// <param name="activateOnLoad">加载后是否立即激活</param>
    [XLua.BlackList]
    public void LoadSceneWithCallback(string sceneName, Action finishCallback, LoadSceneMode loadMode = LoadSceneMode.Single, 
        bool activateOnLoad = true)
    {
        // The name is prefixed with the scene root, so "Main" becomes "Assets/Main", and the load
        // runs fire-and-forget with only the finish callback.
        string path = ResDefine.ResScenePath + "/" + sceneName;
        LoadScene(path, loadMode, activateOnLoad, null,  finishCallback).Forget();
    }

    [XLua.BlackList]
    public async UniTask LoadScene(string sceneName,
        LoadSceneMode loadMode = LoadSceneMode.Single,
        bool activateOnLoad = true)
    {
        string path = ResDefine.ResScenePath + "/" + sceneName;
        await LoadScene(path, loadMode, activateOnLoad, null, null);
    }

    /// <summary>
    /// 场景加载
    /// </summary>
    /// <param name="path">场景相对路径</param>
    /// <param name="loadMode">加载模式</param>
    /// <param name="activateOnLoad">加载后是否立即激活</param>
    /// <param name="progressCb">加载进度回调</param>
    /// <param name="finishCb">资源加载回调</param>
    [XLua.BlackList]
    public async UniTask LoadScene(string path, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true,
        Action<float> progressCb = null, Action finishCb = null)
    {
        var handler = _defaultPackage.LoadSceneAsync(path, loadMode, activateOnLoad);
        // A single-mode load replaces all loaded scenes, so earlier handles are dropped and this
        // one is not kept; only additive loads are kept, and Dictionary.Add throws if the same
        // path is already kept.
        if (loadMode == LoadSceneMode.Single)
        {
            _sceneHandleDict.Clear();
        }
        else
        {
            _sceneHandleDict.Add(path, handler);
        }
        
        // Progress is reported once per frame while loading; the frame on which the handle
        // finishes reports nothing, and finishCb then runs once.
        while (!handler.IsDone)
        {
            progressCb?.Invoke(handler.Progress);
            await UniTask.DelayFrame(1);
        }

        finishCb?.Invoke();
    }

    /// <summary>
    /// 关闭场景
    /// </summary>
    /// <param name="path"></param>
    public void UnloadScene(string path)
    {
        // Only additive scenes loaded since the last single-mode load are found here; other paths
        // are ignored.
        if (_sceneHandleDict.ContainsKey(path))
        {
            _sceneHandleDict[path].UnloadAsync();
            _sceneHandleDict.Remove(path);
        }
    }
    

    #endregion

    #region  资源

    private AssetOperationHandle LoadAsyncInternal<T>(string path, bool isAutoRelease) where T : Object
    {
        // In auto-release mode the first call for a path starts the load and caches it, and later
        // calls for that path get the same handle, loaded or not, whatever T they ask for.
        if (isAutoRelease)
        {
            AssetOperationHandle handler;
            if (!_autoReleaseDict.ContainsKey(path))
            {
                handler = _defaultPackage.LoadAssetAsync<T>(path) ;
                _autoReleaseDict.Add(path, handler);
            }
            else
            {
                handler = _autoReleaseDict[path];
            }

            return handler;
        }
        else
        {
            // No caching here: each call yields a separate handle owned by the caller.
            return _defaultPackage.LoadAssetAsync<T>(path) ;
        }
    }
    
    private AssetOperationHandle LoadSyncInternal<T>(string path, bool isAutoRelease) where T : Object
    {
        if (isAutoRelease)
        {
            AssetOperationHandle handler;
            if (!_autoReleaseDict.ContainsKey(path))
            {
                handler = _defaultPackage.LoadAssetSync<T>(path);
                _autoReleaseDict.Add(path, handler);
            }
            else
            {
                handler = _autoReleaseDict[path];
            }

            return handler;
        }
        else
        {
            return _defaultPackage.LoadAssetSync<T>(path);
        }
    }

    /// <summary>
    /// 异步加载
    /// </summary>
    /// <param name="path"></param>
    /// <param name="token"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async UniTask<T> LoadAsync_AutoRelease<T>(string path, CancellationToken token) where T : Object
    {
        var handler = LoadAsyncInternal<T>(path, true);
        // Cancelling the token cancels only this await with an exception; the load itself
        // continues and stays cached.
        await handler.ToUniTask().AttachExternalCancellation(token);
        return handler.AssetObject as T;
    }
    
    /// <summary>
    /// 给C#
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    /// <param name="token"></param>
    /// <typeparam name="T"></typeparam>
    public void LoadAsyncWithCallback_AutoRelease<T>(string path, Action<T> callback, CancellationToken token) where T : Object
    {
        AssetOperationHandle handler = LoadAsyncInternal<T>(path, true);
        // An already finished handle calls back at once, on the caller's stack, without checking
        // the token.
        if (handler.IsDone)
        {
            callback?.Invoke(handler.AssetObject as T);
        }
        else
        {
            //CancellationToken一触发，就自动取消了该回调
            Action<AssetOperationHandle> finishCB = null;
            finishCB = asset =>
            {
                // The handler removes itself first, so each completion calls back at most once;
                // the token is checked only when the load finishes, and a cancelled token skips
                // the callback.
                handler.Completed -= finishCB;
                if (!token.IsCancellationRequested)
                {
                    callback?.Invoke(asset.AssetObject as T);
                }
            };
            handler.Completed += finishCB;
        }
    }

    /// <summary>
    /// 给LUA
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public AssetOperationHandle LoadAsync_ManualRelease<T>(string path) where T : Object
    {
        return LoadAsyncInternal<T>(path, false);
    }

    public AssetOperationHandle LoadSync_ManualRelease<T>(string path) where T : Object
    {
        return LoadSyncInternal<T>(path, false);
    }

    public AssetOperationHandle LoadAsync_ManualRelease_ForLua(string path)
    {
        return LoadAsyncInternal<UnityEngine.Object>(path, false);
    }
    
    public AssetOperationHandle LoadSync_ManualRelease_ForLua(string path)
    {
        return LoadSyncInternal<UnityEngine.Object>(path, false);
    }

    [XLua.BlackList]
    public byte[] LoadLuaFileBytes(string luaPath)
    {
        // The raw file is loaded synchronously, its bytes are read, and the handle is disposed
        // before returning.
        var file = _defaultPackage.LoadRawFileSync(luaPath);
        byte[] bytes = file.GetRawFileData();
        file.Dispose();
        return bytes;
    }

    [XLua.BlackList]
    public AssetOperationHandle LoadConfig_ManualRelease(string filePath)
    {
        return LoadSyncInternal<TextAsset>(filePath, false);
    }
    
    /// <summary>
    /// 加载文本 给Lua
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    [XLua.BlackList]
    public AssetOperationHandle LoadConfigAsync_ManualRelease(string filePath)
    {
        return LoadAsyncInternal<TextAsset>(filePath, false);
    }

    /// <summary>
    /// 手动释放资源
    /// </summary>
    /// <param name="path"></param>
    public void ReleaseRes(string path)
    {
        // Only paths loaded in auto-release mode are in this cache; manual-release handles are
        // never tracked, so releasing one here just logs and returns.
        if (!_autoReleaseDict.ContainsKey(path))
        {
            LLog.LogRed("尝试释放的资源不存在." + path); return;
        }
        
        _autoReleaseDict[path].Dispose();
        _autoReleaseDict.Remove(path);
    }

    #endregion

    public async UniTask<bool> PreloadCommonRes()
    {
        // Nothing is preloaded; the method finishes at once and returns true.
        await UniTask.CompletedTask;
        return true;
    }
}

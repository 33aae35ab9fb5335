// Stand-in for YooAsset's package API, not YooAsset: a package reads its assets and raw files in
// place under the project folder once initialized; async work finishes on a later frame of
// UnityEngine.EngineLoop. Scene files are not read: a scene load only keeps the open scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace YooAsset
{
    public static class YooAssets
    {
        private static readonly Dictionary<string, ResourcePackage> Packages = new Dictionary<string, ResourcePackage>();
        private static bool _initialized;

        public static void Initialize() => _initialized = true;

        public static void Destroy()
        {
            Packages.Clear();
            _initialized = false;
        }

        public static ResourcePackage CreatePackage(string packageName)
        {
            if (!_initialized) throw new InvalidOperationException("YooAssets is not initialized");
            var package = new ResourcePackage();
            Packages.Add(packageName, package);
            return package;
        }

        public static ResourcePackage TryGetPackage(string packageName) => Packages.GetValueOrDefault(packageName);

        public static void DestroyPackage(string packageName) => Packages.Remove(packageName);

        /// <summary>Nothing here loads through YooAssets' own static calls, so the default is not kept.</summary>
        public static void SetDefaultPackage(ResourcePackage package) { }
    }

    public class InitializeParameters { }

    public class EditorSimulateModeParameters : InitializeParameters
    {
        public string SimulateManifestFilePath;
    }

    public class OfflinePlayModeParameters : InitializeParameters { }

    public static class EditorSimulateModeHelper
    {
        /// <summary>The editor reads assets in place: the simulated package's root is the project folder.</summary>
        public static string SimulateBuild(string packageName) => Application.projectPath;
    }

    public interface IRemoteServices
    {
        string GetRemoteMainURL(string fileName);
        string GetRemoteFallbackURL(string fileName);
    }

    public class ResourcePackage
    {
        private string _root;

        public InitializationOperation InitializeAsync(InitializeParameters parameters)
        {
            var operation = new InitializationOperation();
            EngineLoop.Later(1, () =>
            {
                // SimulateManifestFilePath is taken as a folder to read assets from, where
                // YooAsset takes it as the path of a built manifest file, and no manifest is read.
                string root = (parameters as EditorSimulateModeParameters)?.SimulateManifestFilePath ?? Application.projectPath;
                bool found = Directory.Exists(root);
                if (found) _root = root;
                else Debug.LogError("Package root not found: " + root);
                operation.Finish(found ? EOperationStatus.Succeed : EOperationStatus.Failed);
            });
            return operation;
        }

        public AssetOperationHandle LoadAssetAsync<T>(string location) where T : Object
        {
            var handle = new AssetOperationHandle();
            EngineLoop.Later(1, () =>
            {
                handle.AssetObject = Load<T>(location);
                // Like the sync loads below, this finishes as Succeed even when the asset is
                // missing, leaving the result null; YooAsset reports a Failed status then.
                handle.Finish();
            });
            return handle;
        }

        public AssetOperationHandle LoadAssetSync<T>(string location) where T : Object
        {
            var handle = new AssetOperationHandle { AssetObject = Load<T>(location) };
            handle.Finish();
            return handle;
        }

        public RawFileOperationHandle LoadRawFileSync(string location)
        {
            string file = Find(location);
            var handle = new RawFileOperationHandle { data = file == null ? null : File.ReadAllBytes(file) };
            handle.Finish();
            return handle;
        }

        /// <summary>The scene opens two frames later, half loaded after the first.</summary>
        public SceneOperationHandle LoadSceneAsync(string location, LoadSceneMode sceneMode, bool activateOnLoad)
        {
            // activateOnLoad is ignored, unlike YooAsset, where false keeps the loaded scene
            // waiting for activation.
            var handle = new SceneOperationHandle { path = location };
            EngineLoop.Later(1, () => handle.Progress = 0.5f);
            EngineLoop.Later(2, () =>
            {
                if (sceneMode == LoadSceneMode.Single) SceneManager.OpenScenes.Clear();
                SceneManager.OpenScenes.Add(location);
                handle.Finish();
            });
            return handle;
        }

        private string Find(string location)
        {
            string file = _root == null ? null : Path.Combine(_root, location);
            if (File.Exists(file)) return file;
            Debug.LogError((_root == null ? "Package not initialized, cannot load: " : "Asset not found: ") + location);
            return null;
        }

        private T Load<T>(string location) where T : Object
        {
            string file = Find(location);
            if (file == null) return null;
            // Any type but TextAsset comes back as a new empty instance, where YooAsset returns
            // the stored asset.
            var asset = typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : (Object)Activator.CreateInstance<T>();
            asset.name = Path.GetFileNameWithoutExtension(file);
            return (T)asset;
        }
    }

    public enum EOperationStatus { None, Succeed, Failed }

    public abstract class AsyncOperationBase
    {
        private readonly TaskCompletionSource _done = new TaskCompletionSource();

        public bool IsDone { get; private set; }
        public float Progress { get; internal set; }
        public EOperationStatus Status { get; private set; }
        public Task Task => _done.Task;

        internal void Finish(EOperationStatus status = EOperationStatus.Succeed)
        {
            Status = status;
            IsDone = true;
            Progress = 1;
            OnFinished();
            _done.SetResult();
        }

        protected virtual void OnFinished() { }
    }

    public class InitializationOperation : AsyncOperationBase { }

    public class AssetOperationHandle : AsyncOperationBase
    {
        private Action<AssetOperationHandle> _completed;

        public Object AssetObject { get; internal set; }

        /// <summary>A handler added to a finished handle runs at once.</summary>
        public event Action<AssetOperationHandle> Completed
        {
            add { if (IsDone) value(this); else _completed += value; }
            remove => _completed -= value;
        }

        protected override void OnFinished() => _completed?.Invoke(this);

        /// <summary>Releases the asset: the handle holds it no more.</summary>
        public void Dispose() => AssetObject = null;
    }

    public class RawFileOperationHandle : AsyncOperationBase
    {
        internal byte[] data;

        public byte[] GetRawFileData() => data;

        public void Dispose() => data = null;
    }

    public class SceneOperationHandle : AsyncOperationBase
    {
        internal string path;

        /// <summary>
        /// Returns nothing here; YooAsset returns an operation that can be awaited for the unload.
        /// </summary>
        public void UnloadAsync() => EngineLoop.Later(1, () => SceneManager.OpenScenes.Remove(path));
    }
}

/*
 * Exercises the resource layer against files written under a test folder: package set-up in each
 * run mode, cached auto-release loads, manual and config loads, scene loads, Lua module loading
 * and the gray UI material. Most tests call Engine.InitPackage first, because loads go through the
 * initialized package, and Engine.Write creates an asset file and returns its path. Asynchronous
 * work completes only when BootScene.Frames advances frames, so an assertion made before a frame
 * sees a pending handle.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The package, asset and scene loads, Lua and gray UI.</summary>
public class ResourceTests
{
    [Theory]
    [InlineData(UGUIStartGame.RUN_MODE.Develope)]
    [InlineData(UGUIStartGame.RUN_MODE.Local)]
    [InlineData(UGUIStartGame.RUN_MODE.Build)]
    public void StartGame_InitializesThePackageInEachModeThenStartsLua(UGUIStartGame.RUN_MODE mode)
    {
        string log = Engine.Capture(() =>
        {
            // Setting runMode right after AddComponent takes effect, because start-up runs on a
            // later frame and not inside the call.
            new GameObject("start").AddComponent<UGUIStartGame>().runMode = mode;
            BootScene.Frames(3);
        });
        // Only Build mode writes the Build-only log text, while Develope and Local initialize the
        // package and reach the Lua entry script.
        bool build = mode == UGUIStartGame.RUN_MODE.Build;
        Assert.Equal(build, log.Contains("错误的选项"));
        // Build initializes nothing, so Lua does not start.
        Assert.Equal(!build, log.Contains("Lua"));
        Assert.Equal(!build, log.Contains("main.lua: Lua started"));
    }

    [Fact]
    public void StartGame_DestroyedWhileInitializing_CancelsAndStartsNoLua()
    {
        string log = Engine.Capture(() =>
        {
            var go = new GameObject("start");
            go.AddComponent<UGUIStartGame>().runMode = UGUIStartGame.RUN_MODE.Develope;
            // One frame starts initialization, and destroying the object partway through must
            // cancel it with no Lua start and no error logged.
            BootScene.Frames(1);
            Object.Destroy(go);
            BootScene.Frames(3);
        });
        Assert.DoesNotContain("Lua", log);
        Assert.DoesNotContain("Error", log);
    }

    [Fact]
    public async Task AutoReleaseLoads_ShareOneHandleUntilReleased()
    {
        Engine.InitPackage();
        string path = Engine.Write("auto.txt", "hello");
        var res = ResManager.Instance;
        // The first load creates the cached handle, which completes only after a frame, so it is
        // awaited after Frames(1).
        var load = res.LoadAsync_AutoRelease<TextAsset>(path, CancellationToken.None);
        BootScene.Frames(1);
        Assert.Equal("hello", (await load).text);

        var got = new List<string>();
        res.LoadAsyncWithCallback_AutoRelease<TextAsset>(path, t => got.Add(t.text), CancellationToken.None);
        Assert.Equal(new[] { "hello" }, got); // the finished cached handle calls back at once

        // After a release the next load makes a new pending handle, and both callbacks queue on
        // it; the cancelled one is dropped, so only "pending hello" is added after the frame.
        res.ReleaseRes(path);
        var cancelled = new CancellationTokenSource();
        res.LoadAsyncWithCallback_AutoRelease<TextAsset>(path, t => got.Add("cancelled"), cancelled.Token);
        res.LoadAsyncWithCallback_AutoRelease<TextAsset>(path, t => got.Add("pending " + t.text), CancellationToken.None);
        cancelled.Cancel();
        // Neither queued callback has run yet, because the new handle finishes only on the next
        // frame.
        Assert.Single(got);
        BootScene.Frames(1);
        Assert.Equal(new[] { "hello", "pending hello" }, got);

        // This release removes the handle, so the third release finds nothing and logs the
        // missing-resource text with the path appended.
        res.ReleaseRes(path);
        Assert.Contains("尝试释放的资源不存在." + path, Engine.Capture(() => res.ReleaseRes(path)));
    }

    [Fact]
    public void ManualAndConfigLoads_ReadTheFileAndAMissingOneLogs()
    {
        Engine.InitPackage();
        string path = Engine.Write("manual.txt", "config");
        var res = ResManager.Instance;
        // Sync and config loads finish at once, and the ForLua variant is checked by asset name,
        // which is the file name without its extension.
        Assert.Equal("config", ((TextAsset)res.LoadSync_ManualRelease<TextAsset>(path).AssetObject).text);
        Assert.Equal("config", ((TextAsset)res.LoadConfig_ManualRelease(path).AssetObject).text);
        Assert.Equal("manual", res.LoadSync_ManualRelease_ForLua(path).AssetObject.name);
        Assert.Equal("config", Encoding.UTF8.GetString(res.LoadLuaFileBytes(path)));

        // The async variants return handles that stay not done until a frame passes, and a
        // Material load of this text path still yields a Material.
        var handles = new[] { res.LoadConfigAsync_ManualRelease(path), res.LoadAsync_ManualRelease_ForLua(path), res.LoadAsync_ManualRelease<Material>(path) };
        Assert.All(handles, h => Assert.False(h.IsDone));
        BootScene.Frames(1);
        Assert.Equal("config", ((TextAsset)handles[0].AssetObject).text);
        Assert.IsType<Material>(handles[2].AssetObject);

        UnityEngine.Object missing = null;
        // A missing file gives a null asset and an "Asset not found" log line instead of an
        // exception.
        string log = Engine.Capture(() => missing = res.LoadSync_ManualRelease<TextAsset>("Library/tests/none.txt").AssetObject);
        Assert.Null(missing);
        Assert.Contains("Asset not found: Library/tests/none.txt", log);
    }

    [Fact]
    public void Scenes_ReportProgressFinishOnceAndUnloadAdditiveOnes()
    {
        Engine.InitPackage();
        var res = ResManager.Instance;
        var progress = new List<float>();
        int finished = 0;
        res.LoadScene("Assets/First.unity", LoadSceneMode.Single, true, progress.Add, () => finished++).Forget();
        BootScene.Frames(3);
        // Over three frames the Single load reports progress 0 and then 0.5, and it calls the
        // finish callback exactly once.
        Assert.Equal(new[] { 0f, 0.5f }, progress);
        Assert.Equal(1, finished);

        // A bare scene name resolves under Assets/, which is why the open-scene list shows
        // "Assets/Extra.unity".
        res.LoadSceneWithCallback("Extra.unity", () => finished++, LoadSceneMode.Additive);
        BootScene.Frames(3);
        Assert.Equal(new[] { "Assets/First.unity", "Assets/Extra.unity" }, SceneManager.OpenScenes);
        Assert.Equal(2, finished);
        // Unloading the additive scene leaves only the first scene open after one frame.
        res.UnloadScene("Assets/Extra.unity");
        BootScene.Frames(1);
        Assert.Equal(new[] { "Assets/First.unity" }, SceneManager.OpenScenes);

        // A Single load replaces every open scene, here leaving only Assets/Main.unity.
        res.LoadScene("Main.unity", LoadSceneMode.Single, true).Forget();
        BootScene.Frames(3);
        Assert.Equal(new[] { "Assets/Main.unity" }, SceneManager.OpenScenes);
    }

    [Fact]
    public void Lua_MainRequiresModulesThroughThePackage()
    {
        // The Lua folder is global state, so it is saved here and restored in finally to keep
        // other tests on the default.
        string folder = ResDefine.LuaAssetFolder;
        Engine.Write("lua/main.lua", "local m = require 'sub.mod'\nprint('main got ' .. m.value)");
        Engine.Write("lua/sub/mod.lua", "return { value = 'mod' }");
        Engine.InitPackage();
        // main.lua requires 'sub.mod', and it resolves to lua/sub/mod.lua under this folder, so
        // dotted module names map to subfolders through the package.
        ResDefine.LuaAssetFolder = "Library/tests/lua";
        try
        {
            Assert.Contains("main got mod", Engine.Capture(() => luaSvrManagerNew.Instance.initialize()));
        }
        finally { ResDefine.LuaAssetFolder = folder; }
    }

    [Fact]
    public void GrayCtrl_LoadsTheGrayMaterialOnceAndSwapsMaterials()
    {
        Engine.InitPackage();
        // Clearing the shared static material makes the first GrayCtrl load it.
        GrayCtrl._grayMat = null;
        var original = new Material();
        var first = Graphic("first", original).AddComponent<GrayCtrl>();
        BootScene.Frames(1);
        var gray = GrayCtrl._grayMat;
        // The material is loaded after one frame; enabling gray swaps it onto the Graphic, and
        // disabling restores the Graphic's own material.
        Assert.Equal("UI_Default_Gray", gray.name);
        first.SetGrayEnable(true);
        Assert.Same(gray, first.GetComponent<Graphic>().material);
        first.SetGrayEnable(false);
        Assert.Same(original, first.GetComponent<Graphic>().material);

        var second = Graphic("second", original).AddComponent<GrayCtrl>();
        BootScene.Frames(1);
        // The second control reuses the cached material instead of loading it again.
        Assert.Same(gray, GrayCtrl._grayMat);
        // While the object is inactive, enabling gray leaves the original material in place, and
        // the swap happens when the object is activated again.
        second.gameObject.SetActive(false);
        second.SetGrayEnable(true);
        Assert.Same(original, second.GetComponent<Graphic>().material);
        second.gameObject.SetActive(true);
        Assert.Same(gray, second.GetComponent<Graphic>().material);
    }

    /// <summary>
    /// Builds an object with a Text graphic that uses the given material, so tests can compare
    /// material swaps by reference.
    /// </summary>
    private static GameObject Graphic(string name, Material material)
    {
        var go = new GameObject(name);
        go.AddComponent<Text>().material = material;
        return go;
    }
}

/*
 * Drives the boot scene through its consent flow and its buttons, and reads the captured engine
 * log to tell whether Lua has started. Tests that depend on consent reset PlayerPrefs first,
 * because the stored agree flag decides whether the consent panel shows or the game starts at
 * once. Scene objects are found by name through the scene indexer and clicked by name.
 * BootScene.Frames advances frames so that the start-up work can run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The boot scene as the example builds it.</summary>
public class BootTests
{
    /// <summary>
    /// The entry script logs this marker once the game has started, so tests check for it in the
    /// captured log text.
    /// </summary>
    private const string LuaMain = "main.lua: Lua started";

    [Fact]
    public void FirstLaunch_AgreeStoresConsentHidesThePanelAndStartsTheGame()
    {
        PlayerPrefs.DeleteAll();
        BootScene scene = null;
        // Five frames give start-up time to run, and with no stored consent Lua must not have
        // started yet.
        string before = Engine.Capture(() => { scene = new BootScene(); BootScene.Frames(5); });
        Assert.True(scene["consent"].activeInHierarchy);
        Assert.DoesNotContain(LuaMain, before);

        string after = Engine.Capture(() => { scene.Click("agree"); BootScene.Frames(5); });
        // Agreeing stores 1 under the consent key, and later launches read that key to skip the
        // panel.
        Assert.Equal(1, PlayerPrefs.GetInt("XRTX_AgreeCheck"));
        Assert.False(scene["consent"].activeInHierarchy);
        Assert.Contains(LuaMain, after);
    }

    [Fact]
    public void LaterLaunch_StoredConsentSkipsThePanelAndStartsTheGame()
    {
        // Seeding the key with 1 stands for a player who agreed on an earlier launch.
        PlayerPrefs.SetInt("XRTX_AgreeCheck", 1);
        BootScene scene = null;
        string log = Engine.Capture(() => { scene = new BootScene(); BootScene.Frames(5); });
        Assert.False(scene["consent"].activeInHierarchy);
        Assert.Contains(LuaMain, log);
    }

    [Fact]
    public void QuitButton_QuitsTheApplication()
    {
        PlayerPrefs.DeleteAll();
        var scene = new BootScene();
        int quits = 0;
        // The handler is removed right after the click, so it counts only the quit raised by this
        // button.
        System.Action onQuit = () => quits++;
        Application.quitting += onQuit;
        scene.Click("quit");
        Application.quitting -= onQuit;
        Assert.Equal(1, quits);
    }

    [Fact]
    public void PrivacyAndUserEntries_ShowTheirPanelAndItsFirstChild()
    {
        PlayerPrefs.DeleteAll();
        var scene = new BootScene();
        foreach (var entry in new[] { "privacy", "user" })
        {
            // Each entry name maps to a "<entry>Panel" object and a "<entry>PanelText" object, and
            // the panel starts hidden.
            Assert.False(scene[entry + "Panel"].activeInHierarchy);
            scene.Click(entry);
            Assert.True(scene[entry + "Panel"].activeInHierarchy);
            Assert.True(scene[entry + "PanelText"].activeInHierarchy);
        }
    }

    [Fact]
    public void NoticeTip_ShowsItsTextsHidesWhatIsEmptyAndRunsOnlyTheLatestCallback()
    {
        var scene = new BootScene();
        var calls = new List<int>();
        // The second call replaces both texts and the callback, so clicking the button runs only
        // callback 2.
        scene.PreLuaLogic.ShowPanelTipWithBtn("notice", "ok", () => calls.Add(1));
        scene.PreLuaLogic.ShowPanelTipWithBtn("notice 2", "again", () => calls.Add(2));
        Assert.True(scene["tip"].activeInHierarchy);
        Assert.Equal("notice 2", scene["tipText"].GetComponent<Text>().text);
        Assert.Equal("again", scene["tipButtonText"].GetComponent<Text>().text);
        scene.Click("tipButton");
        Assert.Equal(new[] { 2 }, calls);

        // An empty button label hides only the button and keeps the tip, while an empty tip text
        // hides the whole tip.
        scene.PreLuaLogic.ShowPanelTipWithBtn("notice 3", "", null);
        Assert.True(scene["tip"].activeInHierarchy);
        Assert.False(scene["tipButton"].activeSelf);
        scene.PreLuaLogic.ShowPanelTipWithBtn("", "ok", null);
        Assert.False(scene["tip"].activeInHierarchy);
    }
}

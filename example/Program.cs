// The engine's part for the boot scene, and no more: builds the scene in code as the engine would
// load it, runs its frames, and turns a user's lines into clicks and deep links.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BootScene
{
    /// <summary>
    /// Every object made through Make, by name; Make assigns through the indexer, so a repeated
    /// name replaces the earlier entry.
    /// </summary>
    private readonly Dictionary<string, GameObject> _objects = new Dictionary<string, GameObject>();

    public PreLuaLogic PreLuaLogic { get; }

    public BootScene()
    {
        var root = new GameObject("BootScene");
        // Inactive while the tree is built, so AddComponent wakes no behaviour before its private
        // fields are set.
        root.SetActive(false);
        var consent = Make("consent", root);
        foreach (var button in new[] { "agree", "quit", "privacy", "user" }) Make(button, consent);
        foreach (var panel in new[] { "privacyPanel", "userPanel" })
        {
            Make(panel, root).SetActive(false);
            Make(panel + "Text", _objects[panel]).SetActive(false);
        }
        var tip = Make("tip", root);
        tip.SetActive(false);
        var tipButton = Make("tipButton", tip).AddComponent<Button>();
        Make("tipButtonText", tipButton.gameObject).AddComponent<Text>();

        // Serialized fields are set before the scene wakes, as the engine loads them.
        PreLuaLogic = Make("PreLuaLogic", root).AddComponent<PreLuaLogic>();
        // A key naming no private field of PreLuaLogic makes GetField return null, so Set throws
        // NullReferenceException.
        var fields = new Dictionary<string, object>
        {
            ["_tipForAgreement"] = consent, ["_tipCloseBtn"] = _objects["agree"], ["_tipQuitBtn"] = _objects["quit"],
            ["_privacyGo"] = _objects["privacyPanel"], ["_privacyBtnGo"] = _objects["privacy"],
            ["_userGo"] = _objects["userPanel"], ["_userBtnGo"] = _objects["user"],
            ["_tipGo"] = tip, ["_contentLabel"] = Make("tipText", tip).AddComponent<Text>(), ["_btn"] = tipButton,
        };
        foreach (var field in fields) Set(PreLuaLogic, field.Key, field.Value);
        Set(Make("GameStart", root).AddComponent<GameStart>(), "_preLuaLogic", PreLuaLogic);
        Make("DeepLink", root).AddComponent<ProcessDeepLinkMngr>();
        // Activating the root wakes each MonoBehaviour on an active object beneath it, in
        // hierarchy order: Awake and OnEnable now, Start on the next frame; the hidden panels and
        // tip are skipped.
        root.SetActive(true);
    }

    public GameObject this[string name] => _objects[name];

    /// <summary>Clicks a shown button through the event system's handler.</summary>
    public void Click(string name)
    {
        // Needs an existing object, shown in the hierarchy, with a component implementing
        // IPointerClickHandler; the first such component gets the click.
        if (_objects.TryGetValue(name, out var go) && go.activeInHierarchy && go.GetComponent<IPointerClickHandler>() is IPointerClickHandler handler)
            handler.OnPointerClick(new PointerEventData());
        else
            Console.WriteLine("no shown button: " + name);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.RunFrame();
    }

    public string Describe()
    {
        var shown = new List<string>();
        foreach (var panel in new[] { "consent", "privacyPanel", "userPanel", "tip" })
            if (_objects[panel].activeInHierarchy) shown.Add(panel);
        return "shown: [" + string.Join(", ", shown) + "] deeplinkURL: " + ProcessDeepLinkMngr.Instance.deeplinkURL;
    }

    private GameObject Make(string name, GameObject parent)
    {
        var go = _objects[name] = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Finds only non-public instance fields declared on the target's runtime type itself, not
    /// private fields of a base class.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

public static class Program
{
    public static void Main(string[] args)
    {
        bool quit = false;
        // Application.Quit raises quitting, which ends the loop once the current command's frames
        // and description are done.
        Application.quitting += () => quit = true;
        // The launch URL is set before the scene is built, so it is already in place when the
        // scene's components wake.
        if (args.Length > 0) Application.absoluteURL = args[0];
        var scene = new BootScene();
        // Five frames let the queued Start calls and early frame-delayed work run before the first
        // description.
        BootScene.Frames(5);
        Console.WriteLine(scene.Describe());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // "deeplink abc " opens abc as a deep link; any other line is trimmed and clicked as
            // an object name.
            if (line.StartsWith("deeplink ")) Application.OpenDeepLink(line.Substring("deeplink ".Length).Trim());
            else scene.Click(line.Trim());
            BootScene.Frames(5);
            Console.WriteLine(scene.Describe());
        }
        if (quit) Console.WriteLine("quit");
    }
}

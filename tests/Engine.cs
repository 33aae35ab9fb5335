using System;
using System.IO;
using UnityEngine;
using Xunit;
using YooAsset;

// The tests share the engine's state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Engine
{
    /// <summary>What the action logs to the console.</summary>
    public static string Capture(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>A fresh default package, initialized offline.</summary>
    public static void InitPackage()
    {
        ResManager.Instance.ResetPackage();
        ResManager.Instance.DefaultPackage.InitializeAsync(new OfflinePlayModeParameters());
        BootScene.Frames(1);
    }

    /// <summary>Writes a file under the project's Library/tests and returns its project path.</summary>
    public static string Write(string name, string text)
    {
        string path = "Library/tests/" + name;
        string file = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        return path;
    }
}

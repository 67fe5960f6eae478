using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in, the framework's facade and the library hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a scene with the start's own builder, on a fresh data folder, and keeps what the game
/// prints. A test fails when a command or a callback of the game failed.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "ggm-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentUICulture;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        Environment.SetEnvironmentVariable("UMENG_CONFIG", null);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(output);
    }

    /// <summary>
    /// Builds the scene and runs its first second; config is the remote config params as JSON.
    /// </summary>
    protected GameObject Open(string scene = "main", string config = null)
    {
        if (config != null)
        {
            string file = Path.Combine(dataDir, "umeng.json");
            Directory.CreateDirectory(dataDir);
            File.WriteAllText(file, config);
            Environment.SetEnvironmentVariable("UMENG_CONFIG", file);
        }
        GameObject root = SceneBuilder.Build(scene);
        UnityHost.Run(1f);
        return root;
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
            HostCommands.Exec(line);
    }

    protected static GameObject Find(string path)
    {
        return HostCommands.Find(path);
    }

    protected static T Get<T>(string path)
    {
        return HostCommands.Find(path).GetComponent<T>();
    }

    protected static bool Exists(string path)
    {
        try
        {
            return HostCommands.Find(path) != null;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// What the game printed since the last call, and forgets it.
    /// </summary>
    protected string Printed()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        CheckNoFailure(s);
        return s;
    }

    static void CheckNoFailure(string s)
    {
        Assert.DoesNotContain("error: ", s);
        Assert.DoesNotContain("Exception: ", s);
    }

    public void Dispose()
    {
        string s = output.ToString();
        UnityHost.Reset();
        Console.SetOut(console);
        CultureInfo.CurrentUICulture = culture;
        Environment.SetEnvironmentVariable("UMENG_CONFIG", null);
        try
        {
            Directory.Delete(dataDir, true);
        }
        catch (IOException)
        {
        }
        CheckNoFailure(s);
    }
}

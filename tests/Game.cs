using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the start (example) as a player runs it: a process of its own, typed commands on standard
/// input, what it prints on standard output, with a data folder of the test's own. Boot runs the
/// start's boot in the test's own process instead, for what only a test may reach.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>Settings (environment variables) of the runs, besides the data folder.</summary>
    public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

    public Game()
    {
        Directory.CreateDirectory(DataPath);
    }

    public string Run(params string[] p_commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_PATH"] = DataPath;
        foreach (KeyValuePair<string, string> setting in Settings)
            info.Environment[setting.Key] = setting.Value;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(string.Join("\n", p_commands) + "\n");
            process.StandardInput.Close();
            string error = process.StandardError.ReadToEndAsync().Result;
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120000))
                process.Kill();
            return output + error;
        }
    }

    /// <summary>Boots in this process, with this game's data folder, up to HomeScreen.</summary>
    public void Boot()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Host.Reset();
        SceneTable.Install();
        SkipSplashScreen.isOpenFirstTime = true;
        Host.LoadScene(SceneTable.FirstScene);
        Xunit.Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScreen", 30f));
    }

    public void Dispose()
    {
        Directory.Delete(DataPath, true);
    }
}

using System.Diagnostics;

namespace Game.Tests;

/// <summary>Runs the player as its own process, with its own data folder, on a script of commands.</summary>
public sealed class PlayerProcess
{
    /// <summary>What the n-th show command of a run printed.</summary>
    public static string Shown(string output, int n) => output.Split("> show")[n + 1].Split("\n> ")[0];

    public string DataPath { get; } = Directory.CreateTempSubdirectory("oden-test-").FullName;

    /// <summary>Runs the script (one command a line) and returns what the player printed.</summary>
    public string Run(string script, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        start.Environment["GAME_DATA_PATH"] = DataPath;
        using var process = Process.Start(start)!;
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        if (!process.WaitForExit(120000)) process.Kill();
        var text = output.Result + error.Result;
        Assert.DoesNotContain("EXCEPTION", text);
        return text;
    }
}

using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Runs the host as a player starts it: a process fed a command script.</summary>
public static class HostProcess
{
    /// <summary>The services stand-in, on a free loopback port, as the game's proxy.</summary>
    public static readonly string Services = global::Services.Start("http://127.0.0.1:0").Urls.First();

    public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".prefs"); }

    public static string Run(string commands, string prefs, Dictionary<string, string> settings = null)
    {
        var start = new ProcessStartInfo("dotnet", "example.dll")
        {
            WorkingDirectory = System.AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PLAYERPREFS_FILE"] = prefs;
        start.Environment["RANDOM_SEED"] = "7";
        foreach (var s in settings ?? new Dictionary<string, string>()) start.Environment[s.Key] = s.Value;
        using (var p = Process.Start(start))
        {
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The tests that share the one scene a process can hold (Achievements.Init runs once).</summary>
[CollectionDefinition("scene")]
public class SceneCollection { }

/// <summary>Drives the host's scene as a player does: its commands, with the game's objects to aim at.</summary>
public static class Play
{
    static readonly StringWriter output = new StringWriter();
    public static readonly string Prefs = HostProcess.NewPrefs();

    static Play()
    {
        Environment.SetEnvironmentVariable("http_proxy", HostProcess.Services);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "3");
        Console.SetOut(output);
        Scene.Build();
        Host.Wait(1);
    }

    /// <summary>Runs host commands; returns what the game printed meanwhile.</summary>
    public static string Do(params string[] commands)
    {
        return Printed(() => { foreach (var c in commands) Host.Run(c); });
    }

    public static string Printed(Action action)
    {
        output.GetStringBuilder().Clear();
        action();
        return output.ToString();
    }

    public static MonsterMasher Masher { get { return Engine.Find<MonsterMasher>().First(); } }
    public static UiController Ui { get { return Engine.Find<UiController>().First(); } }
    public static Monster[] Monsters { get { return Engine.Find<Monster>().ToArray(); } }
    public static bool GameOn { get { return Get<bool>(Masher, "GameOn"); } }
    public static int Score { get { return Get<int>(Masher, "score"); } }

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    public static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }
    public static void Set(object o, string field, object value) { o.GetType().GetField(field, Any).SetValue(o, value); }
    public static object Call(object o, string method) { return o.GetType().GetMethod(method, Any).Invoke(o, null); }

    public static string Text(string name) { return Engine.Find<UnityEngine.UI.Text>().Single(t => t.name == name).text; }

    public static string Tap(Component c)
    {
        var p = Camera.main.WorldToScreenPoint(c.transform.position);
        return Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    public static void WaitFor(Func<bool> done, float seconds = 30)
    {
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "waited too long");
            Host.Run("wait 0.1");
        }
    }

    /// <summary>A monster that has risen and walks (its legs no longer move up).</summary>
    public static Monster Walker()
    {
        WaitFor(() => Monsters.Any(m => m.Head != null && m.transform.position.y > -1.01f && Math.Abs(m.transform.position.x) > 2.5f));
        return Monsters.First(m => m.Head != null && m.transform.position.y > -1.01f);
    }

    /// <summary>Scores by tapping the head nearest the pumpkin, as fast as monsters come.</summary>
    public static void Smash(int points)
    {
        Func<Monster, bool> risen = m => m.Head != null && m.transform.position.y > -1.01f;
        for (int target = Score + points; Score < target;)
        {
            WaitFor(() => Monsters.Any(risen));
            Assert.True(GameOn);
            Tap(Monsters.Where(risen).OrderBy(m => Math.Abs(m.transform.position.x)).First().Head.GetComponent<MonsterPart>());
        }
    }

    /// <summary>Ends whatever round runs, as the game ends it, and goes back to the main menu.</summary>
    public static void ToMain()
    {
        if (Ui.state == UiController.UIState.main) return;
        if (Ui.state == UiController.UIState.help && !GameOn && !Engine.Find<JackoLantern>().Any()) { Do("click GoToMain", "wait 1"); return; }
        WaitFor(() => !GameOn && (Ui.state == UiController.UIState.replay || Ui.state == UiController.UIState.videoPromo), 60);
        Host.Run("wait 1");
        if (Ui.state == UiController.UIState.videoPromo) Do("click CancelButtonPressed", "wait 1");
        Do("click Restart", "wait 1");
    }

    public static void NewRound()
    {
        ToMain();
        Do("click StartGame");
        WaitFor(() => GameOn);
    }

    /// <summary>Lets the first monster reach the pumpkin.</summary>
    public static void LoseRound()
    {
        WaitFor(() => !GameOn, 60);
        Host.Run("wait 1.5");
    }
}

/*
 * Starts the game with fresh or edited prefs files and checks the saved stats and the mute sprite
 * it shows, plus help and escape handling.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSavesANewUser_NextStartShowsTheSavedStatsAndMute()
    {
        var prefs = HostProcess.NewPrefs();
        var first = HostProcess.Run("look\n", prefs);
        Assert.Contains("NEW USER", first);
        // The output escapes the newlines inside the quoted stats text, hence the \\n sequences.
        Assert.Contains("text Stats \"Lifetime\\n0\\n\\nBest\\n0\\n\\nCombo\\n0\"", first);
        Assert.Contains("image ToggleAudio AudioOn_Sprite", first);
        Assert.DoesNotContain("Exception", first);

        // Rewrites four saved values in place and keeps the other lines. This relies on the first
        // run having written those keys.
        File.WriteAllLines(prefs, File.ReadAllLines(prefs).Select(l =>
            l.StartsWith("_LifeSmashes") ? "_LifeSmashes\t42" : l.StartsWith("_BestGame") ? "_BestGame\t17" :
            l.StartsWith("_BestCombo") ? "_BestCombo\t9" : l.StartsWith("_AudioMuted") ? "_AudioMuted\t1" : l));
        var next = HostProcess.Run("look\n", prefs);
        Assert.Contains("LOAD USER", next);
        Assert.DoesNotContain("NEW USER", next);
        Assert.Contains("text Stats \"Lifetime\\n42\\n\\nBest\\n17\\n\\nCombo\\n9\"", next);
        Assert.Contains("image ToggleAudio AudioOff_Sprite", next);
    }

    [Fact]
    public void HelpShowsTheHelpPanel_EscapeQuits()
    {
        var output = HostProcess.Run("click GoToHelp\nwait 1\nlook\nkey escape\nlook\n", HostProcess.NewPrefs());
        // Only one HelpImage line across both looks means the look after Escape no longer prints
        // the help panel.
        Assert.Single(output.Split('\n'), l => l.StartsWith("image HelpImage"));
        Assert.Contains("image GoToMain", output);
        Assert.DoesNotContain("image StartGame", output);
    }
}

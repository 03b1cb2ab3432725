/*
 * Runs the game through HostProcess with prefs files seeded by Prefs. It checks sign-in, score
 * posting, achievement reporting and the saved _CanRequest flag by counting or searching output
 * lines.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class SocialTests
{
    /// <summary>
    /// Turns "key value;key value" into the prefs file's tab-separated lines. For example,
    /// "_CanRequest 1;_BestCombo 7" becomes "_CanRequest\t1\n_BestCombo\t7". Every space becomes a
    /// tab, so values cannot contain spaces.
    /// </summary>
    static string Prefs(string values)
    {
        var prefs = HostProcess.NewPrefs();
        File.WriteAllText(prefs, values.Replace(' ', '\t').Replace(';', '\n'));
        return prefs;
    }

    /// <summary>
    /// Only whole trimmed lines are counted, so text that appears inside a longer line does not
    /// count.
    /// </summary>
    static int Count(string output, string line) { return output.Split('\n').Count(l => l.Trim() == line); }

    [Fact]
    public void AtGameOverScoresArePostedAndMetAchievementsReported_TheButtonsShowThem()
    {
        // The game's own score is expected to be 0, so lifetime stays at the seeded 1000 and best
        // combo at 7.
        var output = HostProcess.Run("click StartGame\nwait 15\nclick ShowLeaderboards_request\nclick ShowAchievements_request\n",
            Prefs("_CanRequest 1;_LifeSmashes 1000;_PumkinsLost 198;_BestCombo 7"));
        Assert.Equal(1, Count(output, "Social: sign-in succeeded"));
        foreach (var line in new[] { "Posted game score", "Posted life score", "Posted combo score",
            "Achievement Unlocked:Silver_Bells", "Achievement Unlocked:Grinched", "ReportProgressComplete:True",
            "YOUR_LEADERBOARD_ID_SINGLE_GAME: 0", "YOUR_LEADERBOARD_ID_LIFETIME: 1000", "YOUR_LEADERBOARD_ID_BEST_COMBO: 7",
            "YOUR_ACHIEVEMENT_ID_SILVER_BELLS: 100%", "YOUR_ACHIEVEMENT_ID_GRINCHED: 100%" })
            Assert.Contains(line, output);
        Assert.DoesNotContain("Let_it_Snow", output);
    }

    [Fact]
    public void NoSignInAtStartWhilePromptsAreOff_AButtonTurnsThemBackOn()
    {
        // With _CanRequest 0, starting and looking must not attempt a sign-in.
        var prefs = Prefs("_CanRequest 0");
        var output = HostProcess.Run("look\n", prefs);
        Assert.DoesNotContain("Social: sign-in", output);
        output = HostProcess.Run("click ShowLeaderboards_request\n", prefs);
        Assert.Equal(1, Count(output, "Social: sign-in succeeded"));
        Assert.Contains("Leaderboards:", output);
        Assert.Contains("_CanRequest\t1", File.ReadAllText(prefs));
    }

    [Fact]
    public void ARefusedSignInTurnsPromptsOff_ThenNothingIsPostedOrShown()
    {
        var prefs = Prefs("_CanRequest 1;_PumkinsLost 198");
        var refuse = new Dictionary<string, string> { { "SOCIAL_REFUSE_SIGNIN", "1" } };
        var output = HostProcess.Run("click ShowAchievements_request\n", prefs, refuse);
        // One click with the refusing setting is expected to log two refused attempts, and
        // afterwards it saves _CanRequest 0.
        Assert.Equal(2, Count(output, "Social: sign-in refused"));
        Assert.DoesNotContain("Achievements:", output);
        Assert.Contains("_CanRequest\t0", File.ReadAllText(prefs));

        // With prompts now off, the achievement is still logged, and before the only refusal. No
        // score is posted and no leaderboard is listed.
        output = HostProcess.Run("click StartGame\nwait 15\nclick ShowLeaderboards_request\n", prefs, refuse);
        Assert.Contains("Achievement Unlocked:Grinched", output);
        Assert.Equal(1, Count(output, "Social: sign-in refused"));
        Assert.True(output.IndexOf("Achievement Unlocked:Grinched") < output.IndexOf("Social: sign-in refused"));
        Assert.DoesNotContain("Posted", output);
        Assert.DoesNotContain("Leaderboards:", output);
    }
}

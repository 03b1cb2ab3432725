/*
 * Covers the video offer that appears when a round is lost at 25 points: a watched ad brings back
 * a new pumpkin and the round goes on, while cancelling or letting the offer run out ends it as a
 * game over. The scene tests reach the offer through LoseWith25Points in the shared scene that
 * Play drives. The last test loads the game in a separate load context, so the ad service it sees
 * has never been initialized.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;
using static Play;

[Collection("scene")]
public class PromoTests
{
    static void LoseWith25Points()
    {
        NewRound();
        Smash(25);
        WaitFor(() => Ui.state == UiController.UIState.videoPromo, 60);
        Host.Run("wait 1");
        Assert.Equal("Current Score: 25", Ui.PromoScoreText.text);
    }

    [Fact]
    public void AWatchedAdGivesANewPumpkin_TheRoundGoesOnWithItsScore_TheNextLossEndsIt()
    {
        LoseWith25Points();
        var jack = Engine.Find<JackoLantern>().Single();
        // The ad stub always reports Finished, so this click counts as a watched ad.
        Assert.Contains("Ad shown", Do("click VideoButtonPressed"));
        Assert.Equal(UiController.UIState.game, Ui.state);
        // The old pumpkin and every monster are removed, and the restarted round keeps the score
        // of 25.
        Assert.Empty(Monsters);
        Assert.True(jack == null);
        WaitFor(() => GameOn);
        Assert.Equal(25, Score);
        Smash(1);

        LoseRound();
        Assert.Equal(UiController.UIState.replay, Ui.state);
        Assert.Equal("26", Text("FinalScore"));
    }

    [Fact]
    public void CancelEndsTheRoundAsAGameOver()
    {
        LoseWith25Points();
        int lost = UserData.PumkinsLost;
        Do("click CancelButtonPressed", "wait 1");
        Assert.Equal(UiController.UIState.replay, Ui.state);
        Assert.Equal(lost + 1, UserData.PumkinsLost);
    }

    [Fact]
    public void NoAnswerForTwentySecondsEndsTheRoundAsAGameOver()
    {
        LoseWith25Points();
        int lost = UserData.PumkinsLost;
        Host.Run("wait 10");
        // Ten of the twenty seconds leave the countdown bar about halfway, so its scale must lie
        // between 0.3 and 0.7.
        Assert.InRange(Ui.PromoPanel.GetComponent<PromoPanel>().ProgressBar.transform.localScale.x, 0.3f, 0.7f);
        Host.Run("wait 8");
        Assert.Equal(UiController.UIState.videoPromo, Ui.state);
        // At 18 seconds the offer is still up; it must turn into the replay screen within two more
        // seconds.
        WaitFor(() => Ui.state == UiController.UIState.replay, 2);
        // Once the offer has run out, the video button no longer shows an ad.
        Assert.DoesNotContain("Ad shown", Do("click VideoButtonPressed", "wait 1"));
        Assert.Equal(UiController.UIState.replay, Ui.state);
        Assert.Equal(lost + 1, UserData.PumkinsLost);
    }

    /// <summary>The game's and the engine's assemblies loaded afresh: no ad service initialized yet.</summary>
    class Fresh : AssemblyLoadContext
    {
        public Fresh() : base(true) { }
        protected override Assembly Load(AssemblyName name)
        {
            // Only UnityEngine and Game are loaded again from the output folder; returning null
            // for the rest lets them resolve from the default context.
            return name.Name == "UnityEngine" || name.Name == "Game" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    static object result;
    /// <summary>
    /// Generic so that it can be closed over the game's AdResult type, which this test can't name
    /// at compile time because that type comes from the fresh load.
    /// </summary>
    static void Record<T>(T r) { result = r; }

    [Fact]
    public void AnAdThatIsNotReadyFailsAtOnce()
    {
        var game = new Fresh().LoadFromAssemblyName(new AssemblyName("Game"));
        var ads = game.GetType("VideoAdController");
        var adResult = ads.GetNestedType("AdResult");
        var callback = typeof(PromoTests).GetMethod("Record", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(adResult)
            .CreateDelegate(typeof(Action<>).MakeGenericType(adResult));
        ads.GetMethod("ShowRewardedAd").Invoke(null, new object[] { callback });
        // In the fresh copy no ad service has been initialized, so the callback has already
        // received Failed when ShowRewardedAd returns.
        Assert.Equal("Failed", result.ToString());
    }
}

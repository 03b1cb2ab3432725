/*
 * Runs the game in a separate host process with a click-and-wait script, a prefs file and a
 * settings dictionary, then checks its text output and what the services endpoint recorded in
 * Services. The share tests read LONG/SHORT link pairs from the output and look up each uploaded
 * image in Services.Images by the long link's file name. DownloadTests calls DownloadController
 * directly and checks that requests for the same URL share one result, that progress resets, and
 * that failures reach every callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class ShareTests
{
    /// <summary>
    /// Builds the settings with http_proxy first, then reads `more` as key/value pairs. For
    /// example, Settings(p, "FACEBOOK_APP_ID", "123") gives {http_proxy: p, FACEBOOK_APP_ID: 123}.
    /// A later duplicate key overwrites an earlier one. A key at the end with no value makes more[i
    /// + 1] throw.
    /// </summary>
    static Dictionary<string, string> Settings(string proxy, params string[] more)
    {
        var s = new Dictionary<string, string> { { "http_proxy", proxy } };
        for (int i = 0; i < more.Length; i += 2) s[more[i]] = more[i + 1];
        return s;
    }

    [Fact]
    public void AShareUploadsTheScreenOnce_OpensTheSharePage_AndTheMenuResetsTheLinks()
    {
        // Taps TweetIt and Shareit in the same game, restarts, and shares again in a second game.
        // The two looks 0.1 s apart show the upload spinner at most once between them.
        var output = HostProcess.Run("click StartGame\nwait 15\nclick TweetIt\nlook\nwait 0.1\nlook\nclick Shareit\nwait 0.1\n" +
            "click Restart\nwait 1\nclick StartGame\nwait 15\nclick Shareit\nwait 0.1\n",
            HostProcess.NewPrefs(), Settings(HostProcess.Services, "FACEBOOK_APP_ID", "123"));
        // Group 1 is the long link and group 2 is the short link on the next line. One pair from
        // the first game, shared by both buttons, plus one after Restart makes the expected 2.
        var links = Regex.Matches(output, "LONG:(\\S+)\nSHORT:(\\S+)").Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToList();
        Assert.Equal(2, links.Count);
        Assert.Single(Regex.Matches(output, "image Spinner"));
        // The image key is the long link's last path segment with ".png" removed, so ".../abc.png"
        // gives "abc".
        var png = Services.Images[links[0].Item1.Split('/').Last().Replace(".png", "")];
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, png.Skip(16).Take(8));
        Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=" + WWW.EscapeURL("I just played #SnowmanSmasher Can you beat my score? " + links[0].Item2 + " Find out at www.LandingPage.com") + "&lang=en", output);
        // {0} is filled with each long link after EscapeDataString. The app id 123 comes from the
        // FACEBOOK_APP_ID setting.
        var facebook = "OpenURL: https://www.facebook.com/dialog/feed?app_id=123&picture={0}&name=Snowman%20Smasher&caption=New%20Snowman%20Smasher%20Score%21&description=I%20just%20got%200%20in%20Snowman%20Smasher%21%20Can%20you%20beat%20me%3F&redirect_uri=https://facebook.com/";
        Assert.Contains(string.Format(facebook, System.Uri.EscapeDataString(links[0].Item1)), output);
        // The second share carries the second game's long link, which shows that Restart dropped
        // the first upload.
        Assert.Contains(string.Format(facebook, System.Uri.EscapeDataString(links[1].Item1)), output);
    }

    [Fact]
    public void WithoutTheServicesTheShareHasNoImage_FacebookNeedsAnAppId_AndAnalyticsFails()
    {
        // Binding port 0 picks a free loopback port. Stopping the listener leaves that port with
        // nothing listening, so requests through this proxy are expected to fail.
        var closed = new TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        var proxy = "http://" + closed.LocalEndpoint;
        closed.Stop();
        // No FACEBOOK_APP_ID is passed, which causes the "Need app id" warning.
        var output = HostProcess.Run("click StartGame\nwait 15\nclick TweetIt\nwait 0.1\nclick Shareit\nwait 0.1\n", HostProcess.NewPrefs(), Settings(proxy));
        Assert.Contains("Error: SessionStart FAIL", output);
        Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=" + WWW.EscapeURL("I just played #SnowmanSmasher Can you beat me? Find out at www.LandingPage.com"), output);
        Assert.Contains("Warning: ShareToFacebook fail - Need app id", output);
        Assert.DoesNotContain("facebook.com/dialog", output);
        // No LONG line means no upload link was ever printed.
        Assert.DoesNotContain("LONG:", output);
    }

    [Fact]
    public void TheInstallKeyIsMadeOnce_EachGamePostsItAsJson()
    {
        // Both runs use the same prefs file, so the key saved by the first run is read by the
        // second.
        var prefs = HostProcess.NewPrefs();
        var settings = Settings(HostProcess.Services, "ANALYTICS_APP_ID", "5");
        var first = HostProcess.Run("click StartGame\nwait 1\n", prefs, settings);
        var guid = Regex.Match(first, "NEW USER KEY:(\\S+)").Groups[1].Value;
        var next = HostProcess.Run("click StartGame\nwait 1\n", prefs, settings);
        Assert.Contains("OLD USER KEY:" + guid, next);
        Assert.Contains("SessionStart complete", first);
        // Installs holds (appId, guid, platform) tuples. Exactly two matches mean each run posted
        // the same key once, with app id 5 from ANALYTICS_APP_ID.
        Assert.Equal(2, Services.Installs.Count(i => i == (5, guid, -1)));
    }
}

/// <summary>
/// xUnit runs classes in the same named collection one at a time, and SoundTests shares "scene"
/// with this class.
/// </summary>
[Collection("scene")]
public class DownloadTests
{
    /// <summary>
    /// Posting a form here returns text whose second comma-separated field, with quotes removed, is
    /// used as a download link.
    /// </summary>
    const string Images = "http://imgsvc.example/api/Images";

    [Fact]
    public void OneRequestPerUrl_EveryCallbackCalledOnce_ForFormGetAndBytes()
    {
        ToMain();
        var dc = DownloadController.Instance;
        var form = new WWWForm();
        form.AddBinaryData("Proof.png", new byte[] { 1, 2, 3 });
        var calls = new List<string>();
        // Both requests go to the same URL before either has finished. The test expects both
        // callbacks to receive identical text.
        dc.StartDownload(Images, w => calls.Add("a " + w.text), form);
        dc.StartDownload(Images, w => calls.Add("b " + w.text), form);
        // SpinUntil polls for up to 5000 ms until progress reads "100%". The 0.1 s wait that
        // follows lets the callbacks run, after which progress reads "0%" again.
        Assert.True(SpinWait.SpinUntil(() => dc.DownloadProgressString == "100%", 5000));
        Host.Run("wait 0.1");
        Assert.Equal(2, calls.Count);
        Assert.Equal(calls[0].Substring(2), calls[1].Substring(2));
        Assert.Equal("0%", dc.DownloadProgressString);

        var link = calls[0].Substring(2).Replace("\"", "").Split(',')[1];
        var got = new List<byte[]>();
        // Downloading the returned link twice should give back the bytes that were uploaded to
        // both callbacks.
        dc.StartDownload(link, w => got.Add(w.bytes));
        dc.StartDownload(link, w => got.Add(w.bytes));
        Host.Run("wait 0.1");
        Assert.Equal(2, got.Count);
        Assert.Equal(new byte[] { 1, 2, 3 }, got[0]);

        int errors = 0;
        var json = System.Text.Encoding.UTF8.GetBytes("{\"appId\":9,\"guid\":\"bytes\",\"platformData\":1}");
        // This overload posts raw bytes with headers. A null error counts as success, and the
        // service records (9, "bytes", 1).
        dc.StartDownload("http://mobileservices.example/api/installs/", w => errors += w.error == null ? 0 : 1, json, new Dictionary<string, string> { { "Content-Type", "application/json" } });
        Host.Run("wait 0.1");
        Assert.Equal(0, errors);
        Assert.Contains((9, "bytes", 1), Services.Installs);

        // Appending "-gone" makes a link the service does not hold. Each of the two separate
        // requests calls its callback, giving 2 errors.
        var missing = link + "-gone";
        dc.StartDownload(missing, w => errors++);
        Host.Run("wait 0.1");
        dc.StartDownload(missing, w => errors++);
        Host.Run("wait 0.1");
        Assert.Equal(2, errors);
        // Sending the form with a JSON content type is expected to fail, which brings the count to
        // 3.
        dc.StartDownload(Images, w => errors += w.error == null ? 0 : 1, form, new Dictionary<string, string> { { "Content-Type", "application/json" } });
        Host.Run("wait 0.1");
        Assert.Equal(3, errors);
    }

    [Fact]
    public void TheConnectivityCheckSetsNetworkConnected()
    {
        ToMain();
        // The flag is set to true first, so a false result proves the new component's check wrote
        // it.
        DownloadController.NetworkConnected = true;
        new GameObject("check").AddComponent<DownloadController>();
        Host.Run("wait 0.1");
        Assert.False(DownloadController.NetworkConnected);
    }
}

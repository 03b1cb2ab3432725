/*
 * Opens Twitter and Facebook share pages in the browser, building the query string from the
 * caller's text and the inspector settings. The static entry points all go through Instance, which
 * the first component to run Start claims; later copies remove themselves.
 */
using UnityEngine;

[System.Serializable]
public class GalrivioSocialShare : MonoBehaviour
{
    [Tooltip("Facebook app id, create an app on facebook then put the id here. App needs to be public for shares to work.")]
    public string Facebook_ApId = "PUT APP ID HERE";          //Create app id here:https://developers.facebook.com/apps, press GET STARTED on the "Create new app", select the "Quick start", select WebGL. Copy app id number.

    [Tooltip("App website. This url is added to all shares to link to the app.")]
    public string appLandingPage = "www.LandingPage.com";


    /// <summary>
    /// Set only in Start, so the static share methods throw a null reference if called before any
    /// instance has started.
    /// </summary>
    public static GalrivioSocialShare Instance;

    const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    const string TWEET_LANGUAGE = "en"; //lang=en

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroys only this component; its GameObject stays in the scene.
            GameObject.Destroy(this);
        }
    }

    void Update()
    {

    }

    public static void ShareToTwitter(string textToDisplay)
    {
        // The landing page is joined to the text with no separator, so the text should end with a
        // space or similar break.
        Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(textToDisplay + Instance.appLandingPage) + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }

    public static void ShareToFacebook(string name, string caption, string description)
    {
        Instance.ShareToFB(name, caption, description);
    }

    public static void ShareToFacebook(string name, string caption, string description, string imageUrl)
    {
        Instance.ShareToFB(name, caption, description, imageUrl);
    }

    void ShareToFB(string name, string caption, string description, string imageUrl)    //https://developers.facebook.com/docs/sharing/reference/share-dialog
    {
        // The placeholder value marks an unset id; sharing stops with a warning instead of opening
        // a dialog.
        if (Facebook_ApId == "PUT APP ID HERE")
        {
            Debug.LogWarning("ShareToFacebook fail - Need app id");
            return;
        }
        Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=" + Facebook_ApId + "&picture=" + SpaceHere(imageUrl) + "&name=" + SpaceHere(name) + "&caption=" + SpaceHere(caption) + "&description=" + SpaceHere(description) + "&redirect_uri=https://facebook.com/");
    }

    /// <summary>
    /// Same as the four-argument version, but a fixed picture address replaces imageUrl.
    /// </summary>
    void ShareToFB(string name, string caption, string description)
    {
        if (Facebook_ApId == "PUT APP ID HERE")
        {
            Debug.LogWarning("ShareToFacebook fail - Need app id");
            return;
        }
        //https://developers.facebook.com/docs/sharing/reference/feed-dialog

        Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=" + Facebook_ApId + "&picture=http://www.promo-site.example/images/splash.png&name=" + SpaceHere(name) + "&caption=" + SpaceHere(caption) + "&description=" + SpaceHere(description) + "&redirect_uri=https://facebook.com/");
    }

    string SpaceHere(string val)
    {
        // Percent-encodes reserved characters, so a space becomes %20 and & becomes %26, keeping
        // each value inside its own query parameter.
        return System.Uri.EscapeDataString(val);
    }
}

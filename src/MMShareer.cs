/*
 * Shares the player's score to Facebook or Twitter, attaching a screenshot link when it can. A
 * share request stores the network and score in static state, then either reuses a link from an
 * earlier upload or captures the screen and uploads it as a PNG form, sharing once the reply
 * arrives. The pending network in _type blocks new requests until one of the two share methods
 * clears it. Reset drops the cached links so the next share uploads a fresh shot.
 */
using UnityEngine;
using System.Collections;

public class MMShareer : MonoBehaviour
{
	#region UnityEvents

	enum Type{none, Tweet, FB};

	const string ScreenGrabName =  "Proof.png";

	/// <summary>
	/// Static so the static entry points can start coroutines; the first component to run Start
	/// keeps this slot and any later one removes itself.
	/// </summary>
	static MMShareer Instance;

	static Type _type;
	static int _score;

	static string ScreenShot_shortUrl = "";
	static string ScreenShot_Url = "";

	void Start(){

		if (Instance == null) {
			Instance = this;
		}
		else {
			Destroy (this);
		}
	}


	public static void Reset(){
		ScreenShot_shortUrl = "";
		ScreenShot_Url = "";
	}

	#endregion UnityEvents





	#region StartShare

	public static void TwitterIt( int score ){
		StartShare (Type.Tweet, score);
	}

	public static void FaceBookIt( int score ){
		StartShare (Type.FB, score);
	}


	static void StartShare( Type type, int score){

		// A share is still in flight, with its upload pending or its share not yet finished, so
		// this request is dropped rather than queued.
		if (_type != Type.none)
			return;

		_type = type;
		_score = score;

		if (!string.IsNullOrEmpty (ScreenShot_Url)) {
			ShareUrl ();
			return;
		} else {
			Instance.StartCoroutine (CaptureScreenShot ());
		}
	}

	#endregion StartShare



	#region Capture

	static IEnumerator CaptureScreenShot(){

		// The capture waits until the frame has finished rendering so that ReadPixels copies the
		// whole screen.
		yield return new WaitForEndOfFrame ();

		int width = Screen.width;
		int height = Screen.height;
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );

		tex.ReadPixels( new Rect( 0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] bytes = tex.EncodeToPNG ();
		Destroy (tex);

		WWWForm form = new WWWForm();
		form.AddBinaryData(ScreenGrabName, bytes);

		LoadingScreen.ShowLoading ();
		DownloadController.Instance.StartDownload ( "http://imgsvc.example/api/Images", DownloadComplete, form );

	}


	static void DownloadComplete( WWW download ){

		if (download.error != null) {
			ShareUrl_ImageError ();
			return;
		}

		// Quotes are stripped and the reply is split on commas; the first entry is kept as the
		// full link for Facebook and the second as the short link for the tweet.
		string[] urls = download.text.Replace("\"", "").Split(',');

		ScreenShot_Url = urls [0];
		ScreenShot_shortUrl = urls [1];
		Debug.Log ("LONG:"  + ScreenShot_Url);
		Debug.Log ("SHORT:" + ScreenShot_shortUrl);

		ShareUrl();
	}

	#endregion Capture

	#region shareing
	static void ShareUrl(){
		if (_type == Type.FB) {
			GalrivioSocialShare.ShareToFacebook ("Snowman Smasher", "New Snowman Smasher Score!", string.Format ("I just got {0} in Snowman Smasher! Can you beat me?", _score), ScreenShot_Url);
		} else if (_type == Type.Tweet) {
			GalrivioSocialShare.ShareToTwitter ("I just played #SnowmanSmasher Can you beat my score? " + ScreenShot_shortUrl + " Find out at ");
		}
		LoadingScreen.HideLoading ();
		_type = Type.none;
	}

	static void ShareUrl_ImageError(){
		if (_type == Type.FB) {
			GalrivioSocialShare.ShareToFacebook ("Snowman Smasher", "New Snowman Smasher Score!", string.Format ("I just got {0} Snowman Smasher! Can you beat me?", _score));
		} else if (_type == Type.Tweet) {
			GalrivioSocialShare.ShareToTwitter ("I just played #SnowmanSmasher Can you beat me? Find out at ");
		}
		LoadingScreen.HideLoading ();
		_type = Type.none;
	}
	#endregion shareing
}

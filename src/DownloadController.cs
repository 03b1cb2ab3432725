/*
 * Runs Unity WWW requests as coroutines on one lazily created controller object, merging calls for
 * the same URL so each URL has at most one request in flight. StartDownload builds a plain, form
 * or raw-body request object, stores it by URL with a list of callbacks, and starts its Start
 * coroutine here. When the request finishes it calls DownloadComplete, which drops the URL from
 * both dictionaries, runs every queued callback with the finished WWW and then disposes it. A
 * separate coroutine started in Start sets the static NetworkConnected flag from one test request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadController : MonoBehaviour
{
    /// <summary>
    /// Stays false until the check started in Start finishes; it is set once and not refreshed
    /// afterwards.
    /// </summary>
    public static bool NetworkConnected;

    /// <summary>
    /// Keyed by the exact URL string; CallbackLists gets an entry for every key here, and the two
    /// are added and removed together.
    /// </summary>
    private Dictionary<string, DownloadRequest> ActiveDownloads = new Dictionary<string, DownloadRequest>();
    private Dictionary<string, List<DownloadControllerCallback>> CallbackLists = new Dictionary<string, List<DownloadControllerCallback>>();

    private static DownloadController _instance;

    public static DownloadController Instance
    {
	    // Reading Instance creates the controller on first use, so callers never get null from it.
	    get { init(); return _instance; }
    }

    private static void init()
    {
	    if(_instance == null)
        {
		    _instance = new GameObject("DownloadController")
			    .AddComponent<DownloadController>();
	    }
    }

    void Start()
    {
        StartCoroutine(checkInternetConnection());
    }


    void Update()
    {

    }

    public string DownloadProgressString
    {
        get
        {
            // For example, two downloads at 0.5 and 1.0 average to 0.75, giving "75%"; with none
            // active it reads "0%".
            float prog = DownloadProgress() * 100;

            return prog.ToString() + "%";
        }
    }

    float DownloadProgress()
    {
        int count = ActiveDownloads.Count;
        float val = 0;

        if (count == 0)
        {
            return 0;
        }

        // Entries are stored as DownloadRequest, so this reads the base progress; the derived
        // classes read the same _download, so the value is the same.
        foreach(KeyValuePair<string, DownloadRequest> pair in ActiveDownloads)
        {
            val += pair.Value.progress;
        }

        return val / count;
    }

    public delegate void DownloadControllerCallback(WWW download);

    public void StartDownload(string url, DownloadControllerCallback callBack)
    {
        // Only the URL identifies a request: a second call for a URL still in flight just adds its
        // callback and receives the same WWW when the first finishes.
        if (!ActiveDownloads.ContainsKey(url))
        {
            // DownloadComplete is passed in so the request reports back here, and this controller
            // fans the result out to every callback.
            DownloadRequest dl = new DownloadRequest(url, DownloadComplete);
            ActiveDownloads[url] = dl;
            CallbackLists[url] = new List<DownloadControllerCallback>();
            CallbackLists[url].Add(callBack);

            StartCoroutine(dl.Start());
        }
        else
        {
            CallbackLists[url].Add(callBack);
        }
    }

    public void StartDownload(string url, DownloadControllerCallback callBack, WWWForm form, Dictionary<string, string> headers = null)
    {
        // If this URL is already pending, the form and headers given here are not sent; the
        // callback simply joins the earlier request.
        if (!ActiveDownloads.ContainsKey(url))
        {
            FormDownloadRequest dl = new FormDownloadRequest(url, DownloadComplete, form, headers);
            ActiveDownloads[url] = dl;
            CallbackLists[url] = new List<DownloadControllerCallback>();
            CallbackLists[url].Add(callBack);

            StartCoroutine(dl.Start());
        }
        else
        {
            CallbackLists[url].Add(callBack);
        }
    }

    public void StartDownload(string url, DownloadControllerCallback callBack, byte[] data, Dictionary<string, string> headers)
    {
        // As with the form overload, a pending URL means this body and these headers are not sent.
        if (!ActiveDownloads.ContainsKey(url))
        {
            PostDownloadRequest dl = new PostDownloadRequest(url, DownloadComplete, data, headers);
            ActiveDownloads[url] = dl;
            CallbackLists[url] = new List<DownloadControllerCallback>();
            CallbackLists[url].Add(callBack);

            StartCoroutine(dl.Start());
        }
        else
        {
            CallbackLists[url].Add(callBack);
        }
    }

    private void DownloadComplete(WWW download)
    {
        if (ActiveDownloads.ContainsKey(download.url))
        {
            List<DownloadControllerCallback> callbackList = CallbackLists[download.url];
            // Entries are removed before the callbacks run, so a callback that requests the same
            // URL again starts a new request instead of joining this finished one.
            ActiveDownloads.Remove(download.url);
            CallbackLists.Remove(download.url);

            foreach (DownloadControllerCallback cb in callbackList)
            {
                Debug.Log("Callback - " + download.url);
                cb(download);
            }
            download.Dispose();
        }
        else
        {
            // Reached when download.url matches no pending key; no callback runs and the WWW is
            // not disposed.
            Debug.LogError(string.Format("DownloadComplete Error - Unknown Download request:{0}", download.url));
        }
    }

    IEnumerator checkInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        // Any reported error counts as no connection.
        if (www.error != null)
        {
            NetworkConnected = false;
        }
        else
        {
            NetworkConnected = true;
        }
    }
}

public class DownloadRequest
{
    protected DownloadController.DownloadControllerCallback _OnComplete;
    protected string _url;
    protected WWW _download;

    public DownloadRequest()
    {

    }

    public DownloadRequest(string url, DownloadController.DownloadControllerCallback onComplete)
    {
        _OnComplete = onComplete;
        _url = url;
    }

    public float progress
    {
        get
        {
            if (_download != null)
            {
                return _download.progress;
            }
            else
            {
                return 0;
            }
        }
    }

    public IEnumerator Start()
    {
        Debug.Log("Download IEnumerator BEGIN:" + _url);
        _download = new WWW(_url);
        yield return _download;
        Debug.Log("Download IEnumerator return");
        // Errors are only logged; _OnComplete is still called, so callbacks must check
        // download.error themselves.
        if (_download.error != null)
        {
            Debug.LogError(string.Format("DownloadRequest Error:{0} - url:{1}", _download.error, _url));
        }
        _OnComplete(_download);
    }
}

/// <summary>
/// progress and Start here hide the base members rather than override them, so which Start runs
/// depends on the variable's declared type; StartDownload holds this type, so it calls this one.
/// </summary>
public class FormDownloadRequest : DownloadRequest
{
    public WWWForm _form;
    public Dictionary<string, string> _headers;

    public FormDownloadRequest(string url, DownloadController.DownloadControllerCallback onComplete, WWWForm form, Dictionary<string, string> headers = null)
    {
        _OnComplete = onComplete;
        _url = url;
        _form = form;
        _headers = headers;
    }

    public float progress
    {
        get
        {
            if (_download != null)
            {
                return _download.progress;
            }
            else
            {
                return 0;
            }
        }
    }

    public IEnumerator Start()
    {
        Debug.Log("Download IEnumerator BEGIN:" + _url);
        // Caller headers are written over the form's own headers, so a key in _headers replaces
        // the form's value for that key.
        Dictionary<string, string> headers = _form.headers;
        if (_headers != null) foreach (KeyValuePair<string, string> h in _headers) headers[h.Key] = h.Value;
        _download = new WWW(_url, _form.data, headers);
        yield return _download;
        Debug.Log("Download IEnumerator return");

        if (_download.error != null)
        {
            Debug.LogError(string.Format("DownloadRequest Error:{0} - url:{1}", _download.error, _url));
        }
        _OnComplete(_download);
    }
}

public class PostDownloadRequest : DownloadRequest
{
    public byte[] _data;
    public Dictionary<string, string> _headers;

    public PostDownloadRequest(string url, DownloadController.DownloadControllerCallback onComplete, byte[] data, Dictionary<string, string> headers = null)
    {
        _OnComplete = onComplete;
        _url = url;
        _data = data;
        _headers = headers;
    }

    public float progress
    {
        get
        {
            if (_download != null)
            {
                return _download.progress;
            }
            else
            {
                return 0;
            }
        }
    }

    public IEnumerator Start()
    {
        Debug.Log("Download IEnumerator BEGIN:" + _url);
        // _headers is passed as given and may be null; nothing is merged with it.
        _download = new WWW(_url, _data, _headers);
        yield return _download;
        Debug.Log("Download IEnumerator return");

        if (_download.error != null)
        {
            Debug.LogError(string.Format("DownloadRequest Error:{0} - url:{1}", _download.error, _url));
        }
        _OnComplete(_download);
    }
}

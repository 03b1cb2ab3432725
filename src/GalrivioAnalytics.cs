/*
 * Registers an install with a remote JSON endpoint. Awake fills the static Instance, loads or
 * creates a per-device GUID kept in PlayerPrefs, and maps the runtime platform to an int.
 * SessionStart then posts appId, guid and platformData as UTF-8 JSON through DownloadController,
 * and the callback logs the outcome. SessionStart must run after Awake, since it reads
 * Instance.applicationId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;


[Serializable]
public class GalrivioAnalytics : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to reach Awake keeps this slot.
    /// </summary>
    public static GalrivioAnalytics Instance = null;

    [Tooltip("Set id for the current application")]
    public int applicationId = -1;


    const string GUIDKey = "GalrivioAnalyticsGUID";
    private static string GUID;
    private static int PlatformId = -1;
    private static Dictionary<string, string> postHeader = new Dictionary<string, string>
        {
            { "Content-Type", "application/json" }
        };

    // Windows Phone 8 player; its enum member is no longer usable by name
    private const RuntimePlatform WindowsPhonePlatform = (RuntimePlatform)21;

    void Awake()
    {
        //Destroy if already exist
        if (Instance != null)
        {
            // Destroy(this) removes only this component and leaves its GameObject in place.
            Destroy(this);
            return;
        }

        Instance = this;

        //Making sure a app id was set
        if (applicationId == -1)
            Debug.LogWarning("GalrivioAnalytics applicationId MUST be set");

        //Define user guid - read from preference or generate new one
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(GUIDKey)))
        {
            // GetString returns an empty string for a missing key, so a missing or empty stored
            // value both lead to a fresh GUID. It is saved at once so later launches reuse the
            // same one.
            GUID = Guid.NewGuid().ToString();
            PlayerPrefs.SetString(GUIDKey, GUID);
            PlayerPrefs.Save();
            Debug.Log("NEW USER KEY:" + GUID);
        }
        else
        {
            GUID = PlayerPrefs.GetString(GUIDKey);

            Debug.Log("OLD USER KEY:" + GUID);
        }

        //Translate the platform enum into a plain int
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                PlatformId = 0;
                break;
            case RuntimePlatform.IPhonePlayer:
                PlatformId = 1;
                break;
            case WindowsPhonePlatform:
                PlatformId = 2;
                break;
            default:
                // Any other platform, including the editor and desktop players, reports -1.
                PlatformId = -1;
                break;
        }
    }



    public static void SessionStart()
    {
        Dictionary<string,object> dict = new Dictionary<string,object>();
        dict.Add("appId", Instance.applicationId);
        dict.Add("guid", GUID);
        dict.Add("platformData", PlatformId);

        //Convert packet to JSON
        string body = SimpleJSON.JSONEncoder.Encode(dict);
        byte[] encodedData = Encoding.UTF8.GetBytes(body);


        //Start POST method
        DownloadController.Instance.StartDownload(string.Format("{0}{1}", "http://mobileservices.example/api/", "installs/"), SesstionStart_Complete, encodedData, postHeader);
    }

    /// <summary>
    /// Callback for the finished POST. A non-null error is logged as a failure; otherwise only
    /// success is logged.
    /// </summary>
    private static void SesstionStart_Complete(WWW data)
    {
        if (data.error != null)
        {
            Debug.LogError("SessionStart FAIL: " + data.error);
            return;
        }

        Debug.Log("SessionStart complete");
    }

    
}

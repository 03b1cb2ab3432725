using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class USocialController : MonoBehaviour
{
    private static bool DISABLE_SOCIAL = true;
    public static bool AuthPermission = true;

	void Awake ()
    {
        DISABLE_SOCIAL = false;


#if UNITY_ANDROID
        GooglePlayGames.PlayGamesPlatform.Activate();
#endif

    }

    #region IAuth

    public static void RequestLogin(Action<bool> callBack = null)
    {
        if (DISABLE_SOCIAL || !AuthPermission)
        {
            if (callBack != null)
                callBack(false);
            return;
        }
        // authenticate user:
        Social.localUser.Authenticate((bool success) =>
        {
            if (callBack != null)
                callBack(success);
            return;
        });

    }

    #endregion
}

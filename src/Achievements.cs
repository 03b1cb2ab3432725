/*
 * Keeps a table that gives each achievement type a platform ID and an unlock threshold; Init fills
 * it and must run before CheckProgress, because lookups throw KeyNotFoundException for any type
 * not added. CheckProgress compares game stats against those thresholds and sends each one that is
 * met to Unity's Social API at full progress. ReportProgress only reaches the platform while
 * UserData.CanRequestLogin is true, and it asks USocialController for a login first when the
 * player isn't authenticated. Opening the achievements UI turns that flag on, and a failed login
 * turns it off again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

[System.Serializable]
public class Achievements : MonoBehaviour {

	/// <summary>
	/// A static view of UserData.CanRequestLogin, the same flag that ReportProgress reads and the
	/// UI methods below set.
	/// </summary>
	public static bool CanRequest{
		get{return UserData.CanRequestLogin;}
		set{UserData.CanRequestLogin = value;}
	}
	
	public enum Type
    {
        Let_it_Snow,
        Winter_Wasteland,
        Jingled_The_Bells,
        Decked_The_Halls,
        Silver_Bells,
        Winter_will_be_arriving_shortly,
        Tis_The_Season,
        Stay_Frosty,
        Roasted,
        Grinched
    };

    /// <summary>
    /// Both maps are keyed by Type and filled only through AddAchievementData.
    /// </summary>
    private static Dictionary<Type, int> IndexedTargets = new Dictionary<Type, int>();
    private static Dictionary<Type, string> IndexedIds = new Dictionary<Type, string>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so a second call to Init throws
    /// on its first entry.
    /// </summary>
    public static void Init()
    {
        AddAchievementData(Type.Let_it_Snow,
			"YOUR_ACHIEVEMENT_ID_LET_IT_SNOW",
			50);
		
        AddAchievementData(Type.Winter_Wasteland,
			"YOUR_ACHIEVEMENT_ID_WINTER_WASTELAND",
			100);
		
        AddAchievementData(Type.Jingled_The_Bells,
			"YOUR_ACHIEVEMENT_ID_JINGLED_THE_BELLS",
			300);
		
        AddAchievementData(Type.Decked_The_Halls,
			"YOUR_ACHIEVEMENT_ID_DECKED_THE_HALLS",
			500);
		
        AddAchievementData(Type.Silver_Bells,
			"YOUR_ACHIEVEMENT_ID_SILVER_BELLS",
			1000);
		
        AddAchievementData(Type.Winter_will_be_arriving_shortly,
			"YOUR_ACHIEVEMENT_ID_WINTER_ARRIVING",
			5000);
		
        AddAchievementData(Type.Tis_The_Season,
			"YOUR_ACHIEVEMENT_ID_TIS_THE_SEASON",
			10000);
		
        AddAchievementData(Type.Stay_Frosty,
			"YOUR_ACHIEVEMENT_ID_STAY_FROSTY",
			50);
		
        AddAchievementData(Type.Roasted,
			"YOUR_ACHIEVEMENT_ID_ROASTED",
			100);
		
        AddAchievementData(Type.Grinched,
			"YOUR_ACHIEVEMENT_ID_GRINCHED",
			199);
	}
	
	private static void AddAchievementData(Type type, string id, int target){
		IndexedTargets.Add(type, target);
		IndexedIds.Add(type, id);
	}
	
	private static void Sync () {
	}

	/// <summary>
	/// Each check is independent and nothing here records an earlier report, so one call can report
	/// several achievements and repeats them on every call. For example, a score of 320 reports
	/// Let_it_Snow (50), Winter_Wasteland (100) and Jingled_The_Bells (300), but not
	/// Decked_The_Halls (500).
	/// </summary>
	public static void CheckProgress(int score, int lifescore, int gamesplayed, int maxCombo, int headshotCombo)
    {
		if(CheckTarget(Type.Let_it_Snow, score)){ReportProgress(Type.Let_it_Snow);}
		if(CheckTarget(Type.Winter_Wasteland, score)){ReportProgress(Type.Winter_Wasteland);}
		if(CheckTarget(Type.Jingled_The_Bells, score)){ReportProgress(Type.Jingled_The_Bells);}
		if(CheckTarget(Type.Decked_The_Halls, score)){ReportProgress(Type.Decked_The_Halls);}
		if(CheckTarget(Type.Silver_Bells, lifescore)){ReportProgress(Type.Silver_Bells);}
		if(CheckTarget(Type.Winter_will_be_arriving_shortly, lifescore)){ReportProgress(Type.Winter_will_be_arriving_shortly);}
		if(CheckTarget(Type.Tis_The_Season, lifescore)){ReportProgress(Type.Tis_The_Season);}
        
		// Stay_Frosty is fed headshotCombo, and Roasted is fed maxCombo.
		if(CheckTarget(Type.Stay_Frosty, headshotCombo)){ReportProgress(Type.Stay_Frosty);}
		if(CheckTarget(Type.Roasted, maxCombo)){ReportProgress(Type.Roasted);}

		if(CheckTarget(Type.Grinched, gamesplayed)){ReportProgress(Type.Grinched);}

	}

	/// <summary>
	/// The comparison is inclusive, so a value equal to the target already unlocks.
	/// </summary>
	private static bool CheckTarget(Type type, int value){
		return value >= IndexedTargets[type];
	}
	
	/// <summary>
	/// The log line is written every time, but the platform call is skipped while the flag is
	/// false. When a login is needed, the report is sent only from the success callback, so a
	/// failed login drops it.
	/// </summary>
	private static void ReportProgress ( Type type ){
		Debug.Log("Achievement Unlocked:" + type.ToString());
		if(UserData.CanRequestLogin){
			if(!Social.localUser.authenticated){
				USocialController.RequestLogin((success) => {  // lambda statement: gets execteud by the callback
					if(success){
						ReportCall(type);
					}
				});
			}
			else{
				ReportCall(type);
			}
		}
	}
	
	private static void ReportCall(Type type){
		// Progress is always 100, so the achievement is unlocked outright rather than advanced
		// step by step.
		Social.ReportProgress(IndexedIds[type], 100.0f, ReportProgressComplete);
	}
	
	private static void ReportProgressComplete (bool success) {
		
		Debug.Log("ReportProgressComplete:" + success.ToString());
	}


	/// <summary>
	/// The flag is set before the login so a player-initiated request can prompt even after an
	/// earlier failure cleared it.
	/// </summary>
	public void ShowAchievements_request () {
		UserData.CanRequestLogin = true;
		if(!Social.localUser.authenticated){
			USocialController.RequestLogin(ShowAchievements);
		}
		else{
			ShowAchievements();
		}
	}

	/// <summary>
	/// The default of true lets the authenticated path call this with no argument, while the same
	/// method also serves as the login callback.
	/// </summary>
	void ShowAchievements (bool success = true) {
		if(success){
			Social.ShowAchievementsUI();
		}
		else{
			UserData.CanRequestLogin = false;
		}
	}

}

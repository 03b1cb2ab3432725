/*
 * Posts scores to three leaderboards through Unity's Social API, requesting a login through
 * USocialController first when the player isn't authenticated. The first instance to start becomes
 * _Instance. Posting one game's score also re-posts lifetime smashes and best combo from UserData.
 * Each report's result is only logged.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class LeaderBoard : MonoBehaviour {

	public static bool CanRequest{
		get{return UserData.CanRequestLogin;}
		set{UserData.CanRequestLogin = value;}
	}
    
	public static LeaderBoard _Instance;

    //? Create Leaderboard in the Gameservices Leaderboards panel
    //?         Update the Static Reference Here
    
    private const string LBID_singleGame = "YOUR_LEADERBOARD_ID_SINGLE_GAME";
    private const string LBID_LifeTime = "YOUR_LEADERBOARD_ID_LIFETIME";
    private const string LBID_BestCombo = "YOUR_LEADERBOARD_ID_BEST_COMBO";

	// Use this for initialization
	void Start () {
		if(_Instance == null){
			_Instance = this;
		}
		else{
			// Destroy(this) removes only this component; the GameObject stays.
			Destroy(this);
		}

	}

	public void PushScores (int value) {
		PostScore_request(value);
	}

	/// <summary>
	/// A failed login leaves the flag set and shows nothing.
	/// </summary>
	public void ShowLeaderboards_request () {
		UserData.CanRequestLogin = true;
		if(!Social.localUser.authenticated){
			USocialController.RequestLogin(ShowLeaderboards);
		}
		else{
			ShowLeaderboards(true);
		}
	}

	void ShowLeaderboards(bool success = true){
		if(success){
			Social.ShowLeaderboardUI();        // Show all leaderboard
		}
	}

	/// <summary>
	/// This path doesn't consult CanRequestLogin, so it prompts whenever the player is
	/// unauthenticated. The score captured by the lambda is posted only after a successful login;
	/// on failure it is dropped.
	/// </summary>
	public void PostScore_request(int value){
		if(!Social.localUser.authenticated){
			USocialController.RequestLogin((success) => {  // lambda statement: gets execteud by the callback
				if(success){
					PostScore(value);
				}
			});
		}
		else{
			PostScore(value);
		}
	}

	/// <summary>
	/// The three reports are independent asynchronous calls, and each one's callback fires on its
	/// own.
	/// </summary>
	void PostScore(int value){
		Social.ReportScore(value, LBID_singleGame, ScorePosted_single);
		Social.ReportScore(UserData.LifeSmashes, LBID_LifeTime, ScorePosted_life);
		Social.ReportScore(UserData.BestCombo, LBID_BestCombo, ScorePosted_combo);
	}

	void ScorePosted_single(bool success){
		if (success) {
			Debug.Log("Posted game score");
		} else{
			Debug.Log("Failed to post game score");
		}
	}
    void ScorePosted_life(bool success){
        if (success) {
            Debug.Log("Posted life score");
        } else{
            Debug.Log("Failed to post life score");
        }
    }
    void ScorePosted_combo(bool success){
        if (success) {
            Debug.Log("Posted combo score");
        } else{
            Debug.Log("Failed to post combo score");
        }
    }


}

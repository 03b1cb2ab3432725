/*
 * Holds lifetime stats and settings in static fields and saves them to PlayerPrefs under fixed
 * keys. Init must run first to load the saved values. Only the login-permission and mute setters
 * save at once; stat changes are written on the next SaveData call.
 */
using UnityEngine;
public class UserData
{
	public static bool CanRequestLogin{ get{return USocialController.AuthPermission;} set { USocialController.AuthPermission = value; SaveData(); }}
	static bool _AudioMuted;
	public static bool AudioMuted{ get {return _AudioMuted;} set { _AudioMuted = value; SaveData(); }}
    static int _LifeSmashes;
    public static int LifeSmashes { get { return _LifeSmashes; } set { _LifeSmashes = value;  } }

    static int _BestGame;
    public static int BestGame { get { return _BestGame; } set { _BestGame = value; } }

    static int _PumkinsLost;
    public static int PumkinsLost { get { return _PumkinsLost; } set { _PumkinsLost = value; } }

    static int _BestCombo;
    public static int BestCombo { get { return _BestCombo; } set { _BestCombo = value; } }



    public static void Init()
    {
        LoadData();
    }

    public static void ResetStats()
    {
        // Zeroes the four stats but keeps the permission and mute settings, then saves.
        _LifeSmashes = 0;
        _BestGame = 0;
        _PumkinsLost = 0;
        _BestCombo = 0;
        SaveData();
    }

	public static void SaveData()
    {
        PlayerPrefs.SetInt("_CanRequest", (USocialController.AuthPermission ? 1 : 0));
        PlayerPrefs.SetInt("_AudioMuted", (_AudioMuted ? 1 : 0));

        PlayerPrefs.SetInt("_LifeSmashes", _LifeSmashes);

        PlayerPrefs.SetInt("_BestGame", _BestGame);

        PlayerPrefs.SetInt("_PumkinsLost", _PumkinsLost);

        PlayerPrefs.SetInt("_BestCombo", _BestCombo);



        PlayerPrefs.Save();
        Debug.Log("DATA SAVED");

    }
	private static void LoadData()
    {
        
        // The permission key marks an existing save; without it, the current defaults are written
        // so the next launch takes the load path.
        if(!PlayerPrefs.HasKey("_CanRequest"))
        {
            Debug.Log("NEW USER");
            
            SaveData();
        }
        else
        {
            Debug.Log("LOAD USER");

            _BestCombo = PlayerPrefs.GetInt("_BestCombo");
            _PumkinsLost = PlayerPrefs.GetInt("_PumkinsLost");
            _BestGame = PlayerPrefs.GetInt("_BestGame");
            _LifeSmashes = PlayerPrefs.GetInt("_LifeSmashes");
            
            // Bools are stored as 1 or 0, since PlayerPrefs has no bool type.
            USocialController.AuthPermission = PlayerPrefs.GetInt("_CanRequest") != 0;


            _AudioMuted = PlayerPrefs.GetInt("_AudioMuted") != 0;
        }
    }

}

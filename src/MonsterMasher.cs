/*
 * Runs the core game loop: a pumpkin drops in, monsters spawn in waves that speed up and grow,
 * taps on the monster layer score hits and build combos, and touching the pumpkin ends the round.
 * Touch input and timed spawns run in Update only while GameOn is set, from the pumpkin's landing
 * until it is smashed. At game over the pumpkin hops and explodes, then the game offers one video
 * ad per game to keep playing, or records stats, leaderboard and achievements. Static methods
 * reach the scene object through _Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class MonsterMasher : MonoBehaviour {
	public delegate void BackPressedEventHandler();

	public static event BackPressedEventHandler backPressedEvent;

	static MonsterMasher _Instance;
	List<GameObject> Monsters = new List<GameObject> ();
	List<GameObject> BossMonsters = new List<GameObject> ();

	public bool testVideoAds = false;

	public GameObject MonsterPrefab;
	public GameObject BossMonsterPrefab;
	public GameObject JackOLanternPrefab;
	public GameObject MMObjCont;
	public GameObject UIPanel;
	public Image MuteImage;

	public Sprite AudioOn_Sprite;
	public Sprite AudioOff_Sprite;

	public LayerMask MonsterLayer;

	public ParticleSystem PumkinSmoke;
	public ParticleSystem[] FireWorks;

	GameObject Jack_Whole;
	int monsterCount = 0;

	float jump_rotSeed = 50;
	float jump_time = .5f;
	float jump_y;
	Vector3 jump_rot;

	bool PromoPrompted = false;
	bool GameOn = false;

	float NextSpawn;
	float spawnRate = spawnRate_def;
	int spawnCount = 1;

	#region Spawn
	const float spawnRate_def = 2f;
	const float spawnRate_mod = .1f;
	const float spawnRate_min = .4f;
	const float spawnRate_reset = .5f;

	const int spawnCount_max = 10;

	const float speed_Min = 4f;
	const float speed_Max = 8f;

	const float posRange_Min = 3.5f;
	const float posRange_Max = 15f;
	#endregion Spawn

	#region Scoring
	/// <summary>
	/// Counts points down to the next boss; it starts at 10 here, but StartGame resets it to 25.
	/// </summary>
	int bossTrigger = 10;
	const int bossTriggerDefault = 25;

	int score = 0;
	int combo = 0;
	int HS_combo = 0;

	int high_combo = 0;
	int high_HSCombo = 0;
	#endregion Scoring

	bool statsReset = false;


	/// <summary>
	/// UserData is loaded here, before Start reads the mute flag in SetAudioImage.
	/// </summary>
	private void Awake(){
		Achievements.Init ();
		UserData.Init ();

		VideoAdController.InitVideoAds (testVideoAds);

		Debug.Log ("LOADED:" + Resources.LoadAll ("Sounds").Length);
	}

	void Start () {

		if (_Instance == null) {
			_Instance = this;
		}
		else {
			Destroy (this);
		}
		
		SetAudioImage ();

		GoToMain ();

		USocialController.RequestLogin ();

	}
	
	void Update(){

		if (GameOn && Time.time > NextSpawn)
			SpawnTime ();

		if(GameOn){
			//Touch Control
			if (Input.touches.Length > 0)
				TestTouch (Input.GetTouch(0));

			//multi-smash for your thumbs
			if (Input.touches.Length > 1)
				TestTouch (Input.GetTouch(1));
		};

		// Escape quits the app at any time, whether or not a round is running.
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.Quit ();
	}

	/// <summary>
	/// Only the start of a touch counts, so a finger held down does not hit again on every frame.
	/// </summary>
	void TestTouch(Touch fist){
		if (fist.phase != TouchPhase.Began)
			return;

		HitTestPosition (fist.position);
	}

	void HitTestPosition (Vector2 screenpos){

		Ray ray = Camera.main.ScreenPointToRay (screenpos);
		RaycastHit hit;
		// Only colliders on MonsterLayer count; any tap that misses them breaks the combo.
		if (Physics.Raycast(ray, out hit,float.PositiveInfinity, MonsterLayer)) {
			MonsterPart obj = hit.collider.gameObject.GetComponent<MonsterPart> ();

			ComboCheck (obj.type);

			obj.Smash (false);
		}
		else
			Combo_Breaker();

		UiController.SetCombo (combo);
		Debug.DrawLine (ray.origin, hit.point);
	}


	#region Combo
	/// <summary>
	/// Every hit raises the main combo; heads also raise the head combo, boss hits leave it
	/// unchanged, and other body parts reset it to zero.
	/// </summary>
	void ComboCheck (MonsterPart.Type type){

		if (type == MonsterPart.Type.head)
			ComboUp_HS ();
		else if (type != MonsterPart.Type.boss)
			HS_combo = 0;


		ComboUp ();
	}

	void ComboUp_HS(){
		HS_combo++;
		if (HS_combo > high_HSCombo)
			high_HSCombo = HS_combo;
	}

	void ComboUp(){
		combo ++;
		if (combo > high_combo)
			high_combo = combo;
	}

	void Combo_Breaker(){
		// The break sound plays only when a streak of at least two is lost.
		if (combo > 1)
			MMSoundController.PlaySound (MMSoundController.Instance.comboLost);
		combo = 0;
		HS_combo = 0;
	}

	#endregion Combo

	#region Resets

	void ResetValues (){
		PromoPrompted = false;

		score = 0;

		combo = 0;
		high_combo = 0;
		HS_combo = 0;
		high_HSCombo = 0;

		bossTrigger = bossTriggerDefault;

		spawnRate = spawnRate_def;
		spawnCount = 1;

	}

	#endregion Resets

	#region Actions

	/// <summary>
	/// Score and combos are reset only here, not when a video ad continues the round.
	/// </summary>
	public void StartGame(){
		ResetValues ();
		UiController.SetScore (0, 0);
		UiController.ShowUi (UiController.UIState.help);
		SpawnPumpkin ();
		GalrivioAnalytics.SessionStart ();
	}

	void SpawnPumpkin(){
		Jack_Whole = Instantiate (JackOLanternPrefab);

		Vector3 landingPos = Jack_Whole.transform.position;

		// Lifts the pumpkin two units above the camera's top viewport edge, then tweens it back to
		// the prefab's position; GameOn and the first monster wait for the landing.
		Jack_Whole.transform.Translate (landingPos.x, Camera.main.ViewportToWorldPoint (Vector3.up).y + 2f, landingPos.z);

		Jack_Whole.transform.DOMove (landingPos, UiController.UITransitionTime * 2f)
							.SetDelay(UiController.UITransitionTime * 2f)
							.SetEase(Ease.InExpo)
							.OnComplete (PumpkinInPlace);
	}

	void PumpkinInPlace(){
		PumkinSmoke.Play ();
		MMSoundController.PlaySound (MMSoundController.Type.p_Fall);

		GameOn = true;

		SpawnMonster ();
	}

	#endregion Actions


	#region "Spawns and waves"

	/// <summary>
	/// Pacing example: the interval starts at 2.0 and drops by 0.1 each wave (2.0, 1.9, 1.8 and so
	/// on). Once it falls below 0.5 it returns to 2.0 and each wave spawns one more monster, up to
	/// 10 per wave, after which it stays at the 0.4 floor.
	/// </summary>
	void SpawnTime(){
		for (int i = 0; i < spawnCount; i++)
			SpawnMonster ();

		spawnRate = Mathf.Max (spawnRate_min, spawnRate - spawnRate_mod);

		if (spawnRate < spawnRate_reset && spawnCount < spawnCount_max) {
			spawnRate = spawnRate_def;
			spawnCount++;
		}
	}

	void SpawnMonster(){

		// Each spawn sets the next deadline, so within a wave the last spawn decides it, using the
		// rate before SpawnTime lowers it.
		NextSpawn = Time.time + spawnRate;

		// Points counts bossTrigger down; at zero a boss spawns instead of a regular monster, and
		// the countdown restarts shorter at higher scores, e.g. at score 150 the next boss comes
		// after 20 more points.
		if (bossTrigger < 1) {
			
			//more spawns after certain scores
			if (score > 300)
				bossTrigger = 10;
			else if (score > 200)
				bossTrigger = 15;
			else if (score > 100)
				bossTrigger = 20;
			else
				bossTrigger = bossTriggerDefault;

			Spawn_Boss ();
		}
		else
			Spawn_Reg ();
	}

	void Spawn_Reg(){
		var monster = Instantiate (MonsterPrefab);

		monster.transform.parent = MMObjCont.transform;

		// Integer Random.Range excludes its maximum, so rolls of 6 to 9 out of 1 to 9 give -1
		// (negative X) four times in nine; monsters on the positive side are also turned 180
		// degrees about Y.
		float rot = Random.Range (1, 10) > 5 ? -1f : 1f;

		//randomize pos X
		float posX = Random.Range (posRange_Min, posRange_Max);

		//randomize speed
		float speed = Random.Range (speed_Min, speed_Max);

		monster.transform.position = new Vector3 (posX * rot, monster.transform.position.y, monster.transform.position.z);

		if (rot > 0f)
			monster.transform.Rotate (0f, 180f, 0f);

		monster.GetComponent<Monster> ().Live (speed, rot > 0f);

		monsterCount++;

		Monsters.Add (monster);
	}

	void Spawn_Boss(){
		var monster = Instantiate (BossMonsterPrefab);

		monster.transform.parent = MMObjCont.transform;

		float rot = Random.Range (1, 10) > 5 ? -1f : 1f;

		float posX = posRange_Max;

		float speed = speed_Max;

		monster.transform.position = new Vector3 (posX * rot, monster.transform.position.y, monster.transform.position.z);

		// Bosses always enter at the far edge at top speed, and are mirrored by flipping the X
		// scale instead of rotating.
		monster.transform.localScale = new Vector3 (1f * -rot, 1f, 1f);

		monster.GetComponent<BossMonster> ().Live (speed);

		monsterCount++;

		BossMonsters.Add (monster);

	}

	#endregion "Spawns and waves"


	#region ZFunctions

	public void Points(){

		UiController.ShowUi (UiController.UIState.game);

		score++;
		UiController.SetScore (score, high_combo);
		bossTrigger--;
	}

	/// <summary>
	/// When BossMashed is true the monster is removed and exploded without scoring a point.
	/// </summary>
	public static void MonsterMashed(Monster mmobj, bool BossMashed = false){
		_Instance.Monsters.Remove (mmobj.gameObject);
		mmobj.Explode ();
		if(!BossMashed)
			_Instance.Points ();

	}

	public static void BossMashed(BossMonster bmObj){
		// Smashing a boss freezes every regular monster still on screen.
		foreach (GameObject obj in _Instance.Monsters) {
			obj.GetComponent<Monster> ().Freeze ();
		}


		_Instance.BossMonsters.Remove (bmObj.gameObject);
		bmObj.Explode ();

		_Instance.Points ();

	}
	#endregion ZFunctions


	/// <summary>
	/// Game over: every monster stops hunting; bosses are dropped from their list here, while
	/// regular monsters stay listed so ClearGameAssets can explode them later.
	/// </summary>
	public static void TouchThePumpkin(GameObject monster){
		
		_Instance.SmashJack ();

		foreach (GameObject obj in _Instance.Monsters) {
			obj.GetComponent<Monster> ().StopHunt ();
		}

		foreach (GameObject obj in _Instance.BossMonsters) {
			obj.GetComponent<BossMonster> ().StopHunt ();
		}
		_Instance.BossMonsters.Clear ();
	}


	void SmashJack(){

		_Instance.GameOn = false;

		Jack_Whole.GetComponent<Collider> ().enabled = false;

		// The hop rises to a random height between 0.5 and 1 and tilts up to 50 degrees either way
		// over half a second.
		jump_y = Random.Range (.5f, 1f);
		jump_rot.z = Random.Range(-jump_rotSeed, jump_rotSeed);

		Jack_Whole.transform.DORotate (jump_rot, jump_time);
		Jack_Whole.transform.DOMoveY (jump_y, jump_time)
							.SetEase(Ease.OutBack)
							.OnComplete(JackJumpComplete);
	}

	void JackJumpComplete(){

		Jack_Whole.GetComponent<JackoLantern> ().Explode ();
		MMSoundController.PlaySound (MMSoundController.Type.p_Explode);

		// reveal Ui
		UIPanel.SetActive (true);


		// The video offer appears only once per game, and only if the score has reached 25
		// (bossTriggerDefault).
		if (!PromoPrompted && score >= bossTriggerDefault)
		{
			UiController.ShowUi (UiController.UIState.videoPromo);

			PromoPrompted = true;

			PromoPanel.Instance.InitPromoPanel (WatchPromoComplete);
		}else
			SmashJack2 ();
	}

	void WatchPromoComplete( VideoAdController.AdResult result){
		// A finished ad clears the board and drops in a new pumpkin while score and combos carry
		// over; any other result is logged and ends the round normally.
		if (result == VideoAdController.AdResult.Finished) {
			UiController.ShowUi (UiController.UIState.game);
			ClearGameAssets ();
			SpawnPumpkin ();
		} else {
			PostMaster.Log (string.Format("WatchPromoComplete - {0}", result), PostMaster.Priority.critical);
			SmashJack2 ();
		}
	}

	void SmashJack2(){
		
		// reveal Ui
		UIPanel.SetActive (true);
		UiController.ShowUi (UiController.UIState.replay);

		UserData.PumkinsLost++;
		UserData.LifeSmashes += score;

		if (high_combo > UserData.BestCombo)
			UserData.BestCombo = high_combo;

		// The score is compared before the best is saved, so the banner shows only when the old
		// best is strictly beaten.
		bool hs = score > UserData.BestGame;
		UiController.ShowHighScoreBanner (hs);
		if (hs)
			UserData.BestGame = score;
		
		UserData.SaveData ();

		LeaderBoard._Instance.PushScores (score);

		Achievements.CheckProgress(score, UserData.LifeSmashes, UserData.PumkinsLost, high_combo, high_HSCombo);

	}

	public void Restart(){
		ClearGameAssets ();
		GoToMain ();
	}

	/// <summary>
	/// Only regular monsters are exploded here; the boss list was already cleared at game over.
	/// </summary>
	void ClearGameAssets(){
		Destroy(Jack_Whole);

		foreach (GameObject obj in _Instance.Monsters) {
			obj.GetComponent<Monster> ().Explode ();
		}
		_Instance.Monsters.Clear ();
	}

	#region MiscTweens
	public static void ScreenShake(){
		// Completing any running camera tween first keeps shakes from stacking.
		Camera.main.DOKill (true);
		Camera.main.DOShakePosition (.1f, .2f, 10, 90f);
	}
	#endregion MiscTweens

	#region ButtonFuncitons
	public void TweetIt(){

		MMShareer.TwitterIt (score);

	}

	public void Shareit(){
		MMShareer.FaceBookIt (score);
	}

	public void GoToHelp(){
		UiController.ShowUi (UiController.UIState.help);
	}

	public void GoToMain(){

		FireworksVolley (false);
		UiController.ShowUi (UiController.UIState.main);
		MMShareer.Reset ();
	}

	public void ToggleAudio(){
		UserData.AudioMuted = !UserData.AudioMuted;

		SetAudioImage ();
	}

	void SetAudioImage(){

		// Muting sets the SFX volume to zero rather than stopping sounds.
		MuteImage.sprite = UserData.AudioMuted ? AudioOff_Sprite : AudioOn_Sprite;

		MMSoundController.SetMasterVolume (UserData.AudioMuted ? 0f : 1f);
	}

	#endregion ButtonFuncitons


	public static void FireworksVolley (bool play = true){

		foreach(ParticleSystem f in _Instance.FireWorks){
			if (play)
				f.Play ();
			else
				f.Stop ();
		}
	
	}
}

/*
 * Holds the game's score and the touched, failed, started and running flags that other scripts
 * poll, and toggles pause and mute UI by fixed uiElements indices. Start picks a background clip,
 * may show an ad, has IceBucketManager place balloons, records the player's rotation and loads the
 * stored best score. GameEnd starts a timed coroutine that marks the game failed, stops the
 * environment and fills the end screen. FixedUpdate eases the player's yaw toward set angles on
 * restart and on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameGUIFSM : MonoBehaviour
{
	int id = 0;
	string deviceID = "";
	string ID1 = "";

	const bool allowCarrierDataNetwork = false;
    const string pingAddress = "8.8.8.8"; // Google Public DNS server
    const float waitingTime = 2.0f;

    private Ping ping;
    private float pingStartTime;

	public int currentScore = 0;
	public int tempScore = 0;
	public bool testMode = false;
	public GameObject Player;

	bool touched = false;
	bool gameFailed = false;
	bool gameStart  = false;
	bool gameTime  = false;
	/// <summary>
	/// Cleared after the first ad in Start; since it is public, its inspector value also decides
	/// whether Start shows an ad at all.
	/// </summary>
	public bool addOnce = true;

	int sessionCount = 0;
	bool gameReStart  = false;

	/// <summary>
	/// Used by position: 0 and 1 are swapped by pause and resume, 2 and 3 by mute and unmute; with
	/// fewer than four entries those calls only log an error.
	/// </summary>
	public BoxCollider[] uiElements;
	public GameObject endPlane;

 	Vector3 PlayerRotOffset = Vector3.zero;

	public Vector3 drawCube = Vector3.one;
	public TextMesh Score;
	public TextMesh highScore;
	public TextMesh CurrentScoreEndUI;
	public GameObject newNotifier;
	public Material texteffects;
	public Material Noticeeffects;


	/// <summary>
	/// Entries 0 to 6 back the rating words in TextEffectsTextureCalling, and entries 8 and 9 back
	/// the notices in NoticeEffectsTextureCalling.
	/// </summary>
	public Texture[] textEffecttextures;

	bool firstBucket = true;

	public AnimPlay chotoBeanAnimPlay;
	public EnvironmentMover envMovRef;
	public AudioClip FailSound;
	public AudioClip ScoreScreen_UISound;
	public AudioClip SuccessSound;
	public AudioClip SuccessSound2;
	public AudioClip SuccessSound3;
	public AudioClip ButtonClickSound;

	public AudioClip BGSound2;
	public AudioSource asR;
	public AudioClip BgRand1;
	public AudioClip BgRand2;

	public bool Touched 
	{
		get{
			return touched;
		}
		set{
			touched = value;
		}
	}

	public bool FirstBucket 
	{
		get{
			return firstBucket;
		}
		set{
			firstBucket = value;
		}
	}

	public bool GameFailed 
	{
		get{
			return gameFailed;
		}
		set{
			gameFailed = value;
		}
	}

	public bool GameStart 
	{
		get{
			return gameStart;
		}
		set{
			gameStart = value;
		}
	}

	public bool GameTime 
	{
		get{
			return gameTime;
		}
		set{
			gameTime = value;
		}
	}

	/// <summary>
	/// Cached in Start; the end coroutine compares against this value, not against what PlayerPrefs
	/// holds at that moment.
	/// </summary>
	int hiScore = 0;

	#region Sessions

	public int SessionCount 
	{
		get{
			return sessionCount;
		}
		set{
			sessionCount = value;
		}
	}

	public bool GameReStart 
	{
		get{
			return gameReStart;
		}
		set{
			gameReStart = value;
		}
	}
	#endregion
	public AdmofiUIManager AddMofi;
	public IceBucketManager IBM;
	
	void Start ()
	{	
		if(asR)
		{
			// The integer Range excludes its upper bound, so this is an even choice between
			// BgRand1 (1) and BgRand2 (0).
			if(Random.Range(0, 2) == 1)
			asR.clip = BgRand1;

			else
			asR.clip = BgRand2;
		}
		
		if(addOnce && AddMofi)
		{
 			AddMofi.ShowAdd();
			addOnce = false;
		}

		PlaceBaloons();
		PlayerRotOffset = Player.transform.rotation.eulerAngles;
		hiScore = GetHighScore();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;	
	}

	#region Update Functions
	/// <summary>
	/// Refreshed only while the clock runs, so the shown score freezes on pause and after the end
	/// coroutine clears GameTime.
	/// </summary>
	void LateUpdate()
	{
		if(GameTime)
		{
			Score.text = currentScore.ToString();
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		Application.Quit();
	}

	void FixedUpdate ()
	{
		if(gameReStart && !gameFailed)
		{
			// LerpAngle takes the shorter way round toward -25 degrees, unlike the plain Lerp used
			// for failure below.
			PlayerRotOffset.y = Mathf.LerpAngle(PlayerRotOffset.y, -25, 3 * Time.deltaTime);
			Player.transform.rotation = Quaternion.Euler(PlayerRotOffset);
		}

		if(GameTime && gameFailed)
		{
			// Each step closes a fraction of the gap: with a 0.02 fixed step, yaw 0 becomes 2.32
			// on the first step toward 58.
			PlayerRotOffset.y = Mathf.Lerp(PlayerRotOffset.y, 58, 2 * Time.deltaTime);
			Player.transform.rotation = Quaternion.Euler(PlayerRotOffset);
		}
	}
	#endregion

	void OnDrawGizmos()
	{		
		Gizmos.DrawWireCube(transform.position , drawCube);
	}

	#region Game Tasks

	public void GamePause()
	{
		try
		{
			uiElements[1].gameObject.SetActive(true);
			uiElements[0].gameObject.SetActive(false);
		
			// A timescale of 0 halts scaled time, physics steps and WaitForSeconds waits until
			// GameResume restores 1.
			Time.timeScale = 0.0f;
			gameTime = false;
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message + Time.time + " @ Game Pause error!");
		}
	}

	public void GameResume ()
	{
		try
		{
			uiElements[1].gameObject.SetActive(false);
			uiElements[0].gameObject.SetActive(true);
			
			Time.timeScale = 1.0f;
			gameTime = true;
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message + Time.time + " @ Game Resuming error!");
		}
	}

	public void Mute ()
	{
		try
		{
			uiElements[3].gameObject.SetActive(true);
			uiElements[2].gameObject.SetActive(false);
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message + Time.time + " @ Game Mute error!");
		}
	}

	public void UnMute ()
	{
		try
		{
			uiElements[3].gameObject.SetActive(false);
			uiElements[2].gameObject.SetActive(true);
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message + Time.time + " @ Game UnMute error!");
		}
	}

	public void GameEnd ()
	{		
		// In test mode the end coroutine never starts, so the game is not marked failed and no
		// score is saved.
		if(testMode)
		{
			return;
		}

		StartCoroutine(GameendWaittimeforanim());

		System.GC.Collect();
	}

	/// <summary>
	/// Writes unconditionally; callers must compare against the best score first, as the end
	/// coroutine does.
	/// </summary>
	void SetHighScore()
	{
		PlayerPrefs.SetInt("HighScore", currentScore);
	}

	int GetHighScore ()
	{
		if(PlayerPrefs.HasKey("HighScore"))
			return PlayerPrefs.GetInt("HighScore");
		else
			return 0;
	}

	/// <summary>
	/// Any name not listed leaves the material's texture unchanged.
	/// </summary>
	public void TextEffectsTextureCalling (string effect)
	{
		switch(effect)
		{				
			case "Cool":
			texteffects.mainTexture = textEffecttextures[0];
		break;
			
			case "Cold":
			texteffects.mainTexture = textEffecttextures[1];
		break;
			
			case "Icy":
			texteffects.mainTexture = textEffecttextures[2];
		break;
			
			case "Chill":
			texteffects.mainTexture = textEffecttextures[3];
		break;
			
			case "TooCold":
			texteffects.mainTexture = textEffecttextures[4];
		break;
			
			case "Biting":
			texteffects.mainTexture = textEffecttextures[5];
		break;
			
			case "Freezing":
			texteffects.mainTexture = textEffecttextures[6];
		break;
		}
	}

	public void NoticeEffectsTextureCalling(string effect)
	{
		switch(effect)
		{
			case "Early":
			Noticeeffects.mainTexture = textEffecttextures[8];
		break;
			
			case "Miss":
			Noticeeffects.mainTexture = textEffecttextures[9];
		break;
		}
	}
	#endregion


	#region GameEndCoroutines
	/// <summary>
	/// Timeline in scaled seconds: 0.4 sets GameFailed, 0.7 plays the animation and sound and stops
	/// the mover, 1.2 shows the ad, and 2.2 fills the score screen.
	/// </summary>
	IEnumerator GameendWaittimeforanim()
	{
		yield return new WaitForSeconds(0.4f);

		GameFailed = true;

		yield return new WaitForSeconds(0.3f);

		chotoBeanAnimPlay.PlayAnimDispoint();

		if(FailSound)
		AudioSource.PlayClipAtPoint(FailSound, Player.transform.position);

		envMovRef.speed = 0;

		yield return new WaitForSeconds(0.5f);
  		
		if(AddMofi)
		AddMofi.ShowAdd();

		yield return new WaitForSeconds(1);
		
		// Only a strictly higher score is saved and shows the notifier; an equal score changes
		// neither.
		if(currentScore > hiScore)
		{
			SetHighScore();
			newNotifier.SetActive(true);
		}
		highScore.text = GetHighScore().ToString();

		CurrentScoreEndUI.text = currentScore.ToString();

		AudioSource.PlayClipAtPoint(ScoreScreen_UISound, newNotifier.transform.position);

		this.gameObject.GetComponent<AudioSource>().Stop();
		GameTime = false;		
		// 1 << 10 is 1024, so the camera renders layer 10 alone.
		this.camera.cullingMask = 1 << 10;
	}
	#endregion

	public void SuccessSoundCall()
	{
		if(SuccessSound)
		AudioSource.PlayClipAtPoint(SuccessSound, Player.transform.position);
	}

	/// <summary>
	/// With no manager assigned, no balloons are placed.
	/// </summary>
	public void PlaceBaloons()
	{
		if(IBM)
		{
			IBM.PlaceBaloons();
		}
	}
}

/*
 * Holds game-wide state in a lazily created singleton that is not a scene object. Its fields keep
 * their values across scene loads for the life of the process. Scripts communicate through its
 * flags: gameplay objects set gamewinStatus, gameoverStatus, bombtime or notification, and
 * GamePlayScript polls them each frame and clears them. currentLevel, chosen on the selection
 * screen, picks the level content and the spawn point.
 */
using UnityEngine;

public class GameManager
{
	public string collisionObj = "random";
	public int currentLevel = 1;
	public int selectedTrack = 1;
	public int selectedMode = 2;
	public int selectedCar = 1;
	public bool race = false;
	public int ratecount = 0;
	public bool ShowWarning = false;
	public bool SoundOnIdle = false;
	public int currentCamera = 0;
	public Camera camera;
	public float steerAngle = 0.0f;
	public int timerTime = 0; //current timer for the mode

	public int mainMenuAdsCounter = 0;
	public int finalSceneAdsCounter = 0;
	public int numBoxes = 0;
	public int SelSceneAdsCounter = 0;
	public int MainSceneAdsCounter = 0;
	public bool isNextLevelLoaded = false;
	public bool notification = false;
	public bool bombtime = false;
	public bool isbreakenable = true;
	public bool helpEnable = true;

	public bool IsFirstTime = false;
	public bool IsFirstTimeADMob = false;

	public bool isReqProduct = false;
	public int chartboostCounter = 0;
	public bool isChartBoostEnable = false;
	public int score = 0;//for temorary purpose.

	private static GameManager instance;
	private GameObject gameSound;

	public bool donate = false; 
	public int addCounter = 0;
	public bool restoreButtonClicked = false;
	public bool gameoverStatus = false;
	public bool gamewinStatus = false;
	public bool startTimer = false;
	public bool DialogEnable = false;

	private GameManager ()
	{
	}
	/// <summary>
	/// Created on first access and reused afterwards. The private constructor leaves this as the
	/// only way to obtain the object.
	/// </summary>
	public static GameManager Instance {
		get{ 
		if (instance == null) {
				instance = new GameManager ();
			}
			return instance;
		}
	}

	public void remove_ads()
	{
		// Stored as 1 through PlayerPrefsX. The menu and gameplay scripts skip ads while this flag
		// reads true.
		PlayerPrefsX.SetBool ("sms_unlock_remove_ads", true);
	}
	
	/// <summary>
	/// Scales the object toward the given values over pTime seconds, then back, in an endless
	/// ping-pong loop.
	/// </summary>
	public void ZoomInOutModifier(GameObject pGameObject, float pTime, float pScaleValueX, float pScaleValueY, float pScaleValueZ)
	{
		iTween.ScaleTo(pGameObject, iTween.Hash("x", pScaleValueX, "y", pScaleValueY, "z", pScaleValueZ, "time", pTime, "loopType", iTween.LoopType.pingPong));
	}
}

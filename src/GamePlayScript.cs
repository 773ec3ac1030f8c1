/*
 * Runs the gameplay scene. Start shows the instruction panel, activates the current level's
 * content and sets its countdown, which a repeating call ticks once a second. Update polls the
 * shared GameManager flags and clears each one it handles: it starts the win or game-over
 * sequence, adds time per defused bomb, or briefly shows a notification. Button handlers restart,
 * advance, pause or leave the level, and reset Time.timeScale to 1 first.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class GamePlayScript : MonoBehaviour 
{
	public Text timerText;
	/// <summary>
	/// Seconds left in the level. timerText shows this value as mm:ss.
	/// </summary>
	private int Timer;

	public GameObject HelpScreen,PauseScreen,GameoverDialog,GamewinDialog,Next,NextDialog,Instruction;
	public Text[] InstructionText;
	public GameObject SniffBtn;
	public GameObject Level1,Level2,Level3,Level4;
	public GameObject[] Level4_Police;
	public GameObject Level5,Level6;
	public GameObject[] fire,camera,bomb;
	/// <summary>
	/// Index of the pending bomb. Each bombtime flag advances it, and a level-6 timeout uses it to
	/// choose which bomb, camera and fire objects to switch.
	/// </summary>
	private int bombcount=0; 

	private int count  = 0;

	public AudioSource BGsound,LevelFail,LevelWin;
	// Use this for initialization
	IEnumerator Start () 
	{
		// Invoked on scaled time. Because timeScale is set to 0 just below, the countdown stays
		// still until a handler such as Continue sets it back to 1.
		InvokeRepeating("timer",2f,1f);
		
		AudioListener.pause=false;
		Time.timeScale = 0;

		ConsoliAds.Instance.HideBanner ();


		Instruction.SetActive (true);
		switch (GameManager.Instance.currentLevel)
		{ 
			case 1:
			InstructionText[0].text = "Level#1";
			InstructionText[1].text = "Go and Sniff the Objects and detect the illegal objects";
			Level1.SetActive(true);
			// The display and Timer agree: 2:40 is 160 seconds.
			timerText.text = string.Format ("{0:00}:{1:00}", 2, 40);
			Timer = 160;
			break;

			case 2:
			InstructionText[0].text = "Level#2";
			InstructionText[1].text = "Your dog is now trained, catch the criminal with drugs.";
			Level2.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 2, 00);
			Timer = 120;
			break;

			case 3:
			InstructionText[0].text = "Level#3";
			InstructionText[1].text = "There are some criminals who just entered with drugs. Sniff & get them out";
			Level3.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 2, 20);
			Timer = 140;
			break;

			case 4:
			InstructionText[0].text = "Level#4";
			InstructionText[1].text = "The criminal is armed, catch them before they injure you";
			Level4.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 00, 50);
			Timer = 50;
			break;

			case 5:
			InstructionText[0].text = "Level#5";
			InstructionText[1].text = "Some criminals in police uniform have entered subway area, go sniff and identify";
			Level5.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 2, 20);
			Timer = 140;
			// Integer Random.Range excludes 4, so one of the first four Level4_Police objects is
			// retagged Criminal. The array needs at least four entries.
			Level4_Police[UnityEngine.Random.Range(0,4)].tag = "Criminal";
			break;

			case 6:
			InstructionText[0].text = "Level#6";
			InstructionText[1].text = "Now there are bombs placed in different locations with different time you have to get them before they blast.";
			Level6.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 00, 45);
			Timer = 45;
			break;

			// Any level outside 1 to 6 falls back to the level 1 content with a three-minute
			// timer.
			default:
			InstructionText[0].text = "Level#1";
			InstructionText[1].text = "Your dog is now trained, catch the criminal with drugs.";
			Level1.SetActive(true);
			timerText.text = string.Format ("{0:00}:{1:00}", 3, 00);
			Timer = 180;
			break;
		}
		yield return new WaitForSeconds(1.2f);
	}

	void Update () {
		if ( GameManager.Instance.gamewinStatus ) {
			// GameWin clears gamewinStatus before its first yield, so each win starts only one
			// sequence.
			StartCoroutine(GameWin());
		}
		if (GameManager.Instance.gameoverStatus ) {
			StartCoroutine(GameOver());
		}
		if(GameManager.Instance.bombtime)
		{
		bombcount++;
		GameManager.Instance.bombtime = false;
		// Each defused bomb adds 45 seconds. The next tick displays the new time.
		Timer = Timer + 45; 
		}
		if(GameManager.Instance.notification)
		{
			NextDialog.SetActive(true);
			GameManager.Instance.notification = false;
			StartCoroutine(WaitForIt());
		}
	}

	void timer ()
	{    
		if (GameManager.Instance.gameoverStatus == false) {
			// Decrements before checking. Example: 125 becomes 124 and is shown as 02:04. From 1
			// it reaches 0, which ends the game and cancels further ticks, so 00:00 is never
			// written.
			int timer = Timer -1;
			int minutes = timer / 60;
			int seconds = timer % 60;

			Timer = timer;
			if (Timer < 1) {
				GameManager.Instance.gameoverStatus = true;
				CancelInvoke ("timer");
			} else {
				timerText.text = string.Format ("{0:00}:{1:00}", minutes, seconds);
			}
		}
	}

	IEnumerator GameOver ()
	{
		// Cleared first so that Update does not start this sequence again on the next frame.
		GameManager.Instance.gameoverStatus = false;
		if(GameManager.Instance.currentLevel == 6)
		{
		// Uses bombcount to pick the bomb that was still pending at timeout. The bomb, camera and
		// fire arrays need an entry at that index.
		bomb[bombcount].SetActive(false);
		camera[bombcount].SetActive(true);
		fire[bombcount].SetActive(true);
		yield return new WaitForSeconds(2.5f);
		}
		GameoverDialog.SetActive (true);
		LevelFail.Play ();
		BGsound.Stop ();

		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) { 
			Debug.Log("Sequence 3");
			ConsoliAds.Instance.ShowSequence (3);} 

	}

	IEnumerator GameWin ()
	{
		GameManager.Instance.gamewinStatus = false;
		UnlockLevel (); //to unlock the locks so that next tracks can be played.
		// This wait runs on scaled time. The win dialog appears 1.5 game seconds later, and only
		// then is time frozen.
		yield return new WaitForSeconds(1.5f);
		if(GameManager.Instance.currentLevel == 6)
		{
			Next.SetActive(false);
		}
		GamewinDialog.SetActive (true);
		LevelWin.Play ();
		BGsound.Stop ();
		Time.timeScale = 0;

		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) {
			Debug.Log("Sequence 3");
			ConsoliAds.Instance.ShowSequence (3);
		}
	}

	void UnlockLevel ()
	{
		// trackcounter is the highest unlocked level. It rises by one only when the won level
		// equals it and it is below 6. Example: with trackcounter 3, winning level 3 makes it 4,
		// while replaying level 2 changes nothing.
		int Level = PlayerPrefs.GetInt ("trackcounter", 0);
		if (Level < 6) {
			if (GameManager.Instance.currentLevel == Level) {
				PlayerPrefs.SetInt ("trackcounter", GameManager.Instance.currentLevel + 1);
			}
		}
	}
	public void showHelpScreen()
	{
		HelpScreen.SetActive (true);
	}

	public void replayBtn()
	{
		GameManager.Instance.gameoverStatus = false;
		Time.timeScale = 1;
		// Reloads the same scene with currentLevel unchanged, so the same level is set up again.
		Application.LoadLevel (Application.loadedLevel);
	}

	public void NextBtn()
	{
		GameManager.Instance.gameoverStatus = false;
		Time.timeScale  = 1;
		// currentLevel survives the reload because GameManager is not a scene object. Start then
		// sets up the next level.
		GameManager.Instance.currentLevel++;
		Application.LoadLevel (Application.loadedLevel);
	}

	public void mainMenuBtn()
	{
		GameManager.Instance.gameoverStatus = false;
		AudioListener.pause=false;
		Time.timeScale = 1;
		Application.LoadLevel (0);
	}

	public void Continue ()
	{
		Time.timeScale = 1;
		GameManager.Instance.gameoverStatus = false;
		AudioListener.pause=false;
		PauseScreen.SetActive (false);
		HelpScreen.SetActive(false);
	}

	public void Paused ()
	{
		AudioListener.pause = true;
		Time.timeScale = 0;
		PauseScreen.SetActive (true);
		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) { 
			Debug.Log("Sequence 2");
			ConsoliAds.Instance.ShowSequence (2); }
	}

	IEnumerator WaitForIt ()
	{
	// Hides the notification after 1.5 seconds of scaled time.
	yield return new WaitForSeconds(1.5f);
	NextDialog.SetActive(false);
	}


}

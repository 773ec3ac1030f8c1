/*
 * Tests the game end to end through Example's command interface. Launch writes a save file, resets
 * GameManager's private static instance through reflection along with the time scale and the quit
 * and paid flags, routes the console into output, and starts scene 0. Do clears output before
 * running its commands, so Said only sees text from the latest Do, or from Launch before the first
 * one. Parallel runs are disabled because every test shares static state and the same save file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	StringWriter output = new StringWriter ();

	// A new start of the game on a device holding the given save; the main menu is open.
	void Launch (string save = "isFirstTime=1\ntrackcounter=6\n") {
		// The save is key=value lines. The default starts with isFirstTime=1 and trackcounter=6,
		// so all six level buttons are enabled.
		File.WriteAllText ("playerprefs.txt", save);
		// Without this, GameManager would be reused with the state of the previous test.
		typeof (GameManager).GetField ("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		Time.timeScale = 1;
		// The chained assignment clears both flags.
		Engine.quit = SoomlaStore.paid = false;
		Console.SetOut (output);
		Console.SetError (output);
		Example.Start ();
	}

	void Do (params string[] lines) {
		output.GetStringBuilder ().Clear ();
		foreach (var line in lines) Example.Do (line);
	}

	bool Said (string text) { return output.ToString ().Contains (text); }
	/// <summary>
	/// First throws if no object has the name. For repeated names it takes the earliest in
	/// Engine.objects.
	/// </summary>
	static GameObject Get (string name) { return Engine.objects.First (g => g.name == name); }
	static bool Shown (string name) { return Get (name).activeInHierarchy; }
	static string Text (string name) { return Get (name).GetComponent<Text> ().text; }

	[Fact]
	public void FirstLaunchStoresTheDefaultsOnce () {
		// An empty save gets the five defaults. A save that already has isFirstTime=1 is written
		// back unchanged.
		Launch ("");
		Assert.Equal (new[] { "isFirstTime=1", "sms_unlock_remove_ads=0", "Rate_us=0", "rating_dialog=0", "trackcounter=1" }, File.ReadAllLines ("playerprefs.txt"));
		Launch ("isFirstTime=1\ntrackcounter=3\n");
		Assert.Equal (new[] { "isFirstTime=1", "trackcounter=3" }, File.ReadAllLines ("playerprefs.txt"));
	}

	[Fact]
	public void MenuOpensWithAdsAndAsksForARatingFromTheSecondVisit () {
		Launch ();
		Assert.True (Said ("ad: sequence 0") && Said ("ad: banner shown"));
		Assert.False (Shown ("RateUs") || Shown ("HelpScreen") || Shown ("ExitDialog"));
		// Going to the selection and back counts as the second visit, which brings up RateUs.
		Do ("press Play", "press Back");
		Assert.True (Shown ("RateUs"));
	}

	[Fact]
	public void RatedPlayersAreAskedOnlyEverySeventhVisit () {
		// With Rate_us=1, returns 1 to 6 show no dialog and the seventh does.
		Launch ("isFirstTime=1\nRate_us=1\n");
		for (int visit = 1; visit <= 7; visit++) {
			Do ("press Play", "press Back");
			Assert.Equal (visit == 7, Shown ("RateUs"));
		}
	}

	[Fact]
	public void MenuButtonsWorkOnlyWithNoDialogUp () {
		Launch ();
		// With HelpScreen up, Play and MoreFun do nothing: no scene change and nothing opened.
		Do ("press Help", "press Play", "press MoreFun");
		Assert.True (Shown ("HelpScreen") && Said ("ad: banner hidden"));
		Assert.False (Said ("open:"));
		Do ("key Esc", "wait soon");
		Assert.True (Said ("no key Esc") && Said ("no time soon"));
		Do ("press Back", "key Escape", "press Play");
		Assert.True (Shown ("ExitDialog") && Said ("ad: banner shown"));
		Assert.Equal (0, Application.loadedLevel);
		Do ("press No", "press MoreFun", "press Rate");
		Assert.True (Said ("open: market://search") && Said ("open: market://details") && PlayerPrefsX.GetBool ("Rate_us"));
		// NewUpdate slides out: after 0.2 s its x is between -7.9 and -0.1, and by 0.5 s it rests
		// at -8.
		Do ("press Close", "wait 0.2");
		Assert.InRange (Get ("NewUpdate").transform.localPosition.x, -7.9f, -0.1f);
		Do ("wait 0.3", "key Escape", "press Yes");
		Assert.Equal (-8, Get ("NewUpdate").transform.localPosition.x);
		Assert.True (Engine.quit);
	}

	[Fact]
	public void RateDialogButtons () {
		Launch ();
		Do ("press Play", "press Back", "press Play", "press Feedback");
		Assert.True (Said ("open: mailto:support@policedog.example?subject=Feeback%3APolice%20Dog%7CV1.0%7CAndroid&body="));
		Assert.False (Shown ("RateUs"));
		// NoThanks slides RateUs to x -900 within half a second.
		Do ("press Play", "press Back", "press NoThanks", "wait 0.5");
		Assert.Equal (-900, Get ("RateUs").transform.localPosition.x);
		Do ("press Play", "press Back", "press RateNow");
		Assert.True (Said ("open: market://details") && PlayerPrefsX.GetBool ("Rate_us"));
	}

	[Fact]
	public void OnlyAPaidPurchaseRemovesTheAds () {
		Launch ();
		Do ("press RemoveAds", "press Restore");
		Assert.True (Said ("remove_ads not paid") && Said ("store: restore asked"));
		// An unknown item id reports a store error. Only once paid is true does RemoveAds set the
		// flag, after which menu visits start no ad sequence.
		StoreInventory.BuyItem ("gold");
		Assert.True (Said ("OnUnexpectedErrorInStore"));
		SoomlaStore.paid = true;
		Do ("press RemoveAds", "press Play", "press Back");
		Assert.True (PlayerPrefsX.GetBool ("sms_unlock_remove_ads"));
		Assert.False (Said ("ad: sequence"));
	}

	[Fact]
	public void RemoveAdsUnlocksForItsCallers () {
		Launch ();
		Get ("MainMenu").GetComponent<MainMenuScript> ().remove_ads ();
		Assert.True (PlayerPrefsX.GetBool ("sms_unlock_remove_ads"));
		PlayerPrefsX.SetBool ("sms_unlock_remove_ads", false);
		GameManager.Instance.remove_ads ();
		Assert.True (PlayerPrefsX.GetBool ("sms_unlock_remove_ads"));
	}

	[Fact]
	public void OnlyOpenLevelsStart () {
		// trackcounter=2 enables Level1 and Level2 only. Pressing Level3 leaves the game in scene
		// 1, and Escape goes back to the menu.
		Launch ("isFirstTime=1\ntrackcounter=2\nRate_us=1\n");
		Do ("press Play", "press Level3");
		Assert.Equal (new[] { true, true, false, false, false, false }, Enumerable.Range (1, 6).Select (i => Get ("Level" + i).GetComponent<Button> ().enabled));
		Assert.True (Get ("Level3").transform.FindChild ("Lock").gameObject.activeSelf);
		Assert.False (Get ("Level2").transform.FindChild ("Lock").gameObject.activeSelf);
		Assert.Equal (1, Application.loadedLevel);
		Do ("key Escape", "press Play", "press Level2");
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal (2, GameManager.Instance.currentLevel);
	}

	[Fact]
	public void LevelWaitsOnItsInstruction () {
		Launch ();
		// The 02:20 timer holds while the instruction is up and only runs after Start.
		Do ("press Play", "press Level5", "wait 3");
		Assert.Equal ("Level#5", Text ("Title"));
		Assert.Equal ("02:20", Text ("Timer"));
		Assert.True (Shown ("Level5") && !Shown ("Level1"));
		Assert.Single (Engine.objects, g => g.tag == "Criminal");
		Do ("press Start", "wait 3");
		Assert.Equal ("02:18", Text ("Timer"));
	}

	[Fact]
	public void TheGameIsOverWhenTheTimeRunsOut () {
		Launch ();
		// Level 1 starts from 02:40. After 62 s it reads 01:39, and the game ends between 160 and
		// 161 s of waiting.
		Do ("press Play", "press Level1", "press Start", "wait 62");
		Assert.Equal ("01:39", Text ("Timer"));
		Do ("wait 98");
		Assert.False (Shown ("GameoverDialog"));
		Do ("wait 1");
		Assert.True (Shown ("GameoverDialog") && Said ("sound: FailSound plays") && Said ("sound: Music stops") && Said ("ad: sequence 3"));
	}

	[Fact]
	public void WinningOpensTheNextLevel () {
		Launch ("isFirstTime=1\ntrackcounter=2\n");
		// Touching the body kills the man and stops his movement. The win comes 1.6 s later with
		// time stopped, and trackcounter rises from 2 to 3.
		Do ("press Play", "press Level2", "press Start", "touch Man Bip01");
		Assert.True (Get ("Man").GetComponent<Animator> ().parameters["Death"]);
		Assert.False (Get ("Man").GetComponent<CharacterMovement> ().enabled);
		Do ("wait 1.6");
		Assert.True (Shown ("GamewinDialog") && Shown ("Next") && Said ("sound: WinSound plays") && Said ("sound: Music stops") && Said ("ad: sequence 3"));
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (3, PlayerPrefs.GetInt ("trackcounter"));
	}

	[Fact]
	public void OnlyTheHighestOpenLevelOpensAnotherAndNeverPastSix () {
		Launch ();
		Do ("press Play", "press Level6", "press Start");
		// Win flags are set directly. Winning level 6 shows no Next and keeps the counter at 6.
		// Winning level 2 while the counter is 3 leaves it at 3.
		GameManager.Instance.gamewinStatus = true;
		Do ("wait 1.6");
		Assert.False (Shown ("Next"));
		Assert.Equal (6, PlayerPrefs.GetInt ("trackcounter"));
		PlayerPrefs.SetInt ("trackcounter", 3);
		GameManager.Instance.currentLevel = 2;
		GameManager.Instance.gamewinStatus = true;
		Do ("wait 0.1");
		Assert.Equal (3, PlayerPrefs.GetInt ("trackcounter"));
	}

	[Fact]
	public void InGameButtons () {
		Launch ();
		Do ("press Play", "press Level1", "press Start", "press Pause");
		Assert.True (AudioListener.pause && Time.timeScale == 0 && Shown ("PauseScreen") && Said ("ad: sequence 2"));
		Do ("press Resume", "press Help");
		Assert.True (!AudioListener.pause && Time.timeScale == 1 && !Shown ("PauseScreen") && Shown ("HelpScreen"));
		// Replay restarts level 1 with the timer back at 02:40. Next then opens level 2's
		// instruction.
		Do ("press Close", "wait 3", "press Pause", "press Replay");
		Assert.Equal ("02:40", Text ("Timer"));
		GameManager.Instance.gamewinStatus = true;
		Do ("press Start", "wait 1.6", "press Next");
		Assert.Equal ("Level#2", Text ("Title"));
		Do ("press Pause", "press MainMenu");
		Assert.Equal (0, Application.loadedLevel);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void MessagesFromOtherCode () {
		Launch ();
		Do ("press Play", "press Level6", "press Start");
		// The flags are set from outside. NextDialog is up at 1.4 s and gone by 1.6 s, and about
		// 91 s into the level bomb 2 gives way to its camera and fire, with game over following
		// within 2.5 s.
		GameManager.Instance.notification = true;
		GameManager.Instance.bombtime = true;
		Do ("wait 1.4");
		Assert.True (Shown ("NextDialog"));
		Do ("wait 0.2");
		Assert.False (Shown ("NextDialog"));
		Do ("wait 89.4");
		Assert.True (Shown ("Bomb1") && !Shown ("Bomb2") && Shown ("BombCamera2") && Shown ("Fire2"));
		Assert.False (Shown ("GameoverDialog"));
		Do ("wait 2.5");
		Assert.True (Shown ("GameoverDialog"));
	}

	[Fact]
	public void TheDogStandsAtTheLevelsSpawnPoint () {
		Launch ();
		Do ("press Play", "press Level3");
		// Comparing strings avoids exact float equality on the positions.
		Assert.Equal (Get ("Spawn3").transform.position.ToString (), Example.dog.transform.position.ToString ());
	}

	[Fact]
	public void CriminalsWalkAndTurnAtWalls () {
		Launch ();
		Do ("press Play", "press Level2", "press Start");
		var man = Get ("Man").transform;
		var start = man.position;
		Assert.Equal (0, man.eulerAngles.y % 90);
		Do ("wait 1");
		// The man starts facing a multiple of 90 degrees, moves about 5 units in 1 s, and after 30
		// s is still within 31 of the centre.
		Assert.Equal (5, Vector3.Distance (start, man.position), 1);
		Do ("wait 30");
		Assert.True (Math.Abs (man.position.x) < 31 && Math.Abs (man.position.z) < 31);
	}

	[Fact]
	public void OnLevel3TheMainCriminalWinsAndOthersNotify () {
		Launch ();
		// A touch from a wall does nothing. Only the dog's touch kills ManA, removes its minimap
		// icon and shows the Criminals panel, and the win waits for ManB.
		Do ("press Play", "press Level3", "press Start", "touch ManA Bip01, Wall");
		Assert.False (Get ("ManA").GetComponent<Animator> ().parameters.ContainsKey ("Death"));
		Do ("touch ManA Bip01", "wait 1.6");
		Assert.True (Said ("minimap: icon of ManA Bip01 removed") && Shown ("Criminals"));
		Assert.True (Get ("ManA").GetComponent<Animator> ().parameters["Death"]);
		Assert.False (Shown ("GamewinDialog"));
		Do ("touch ManB Bip01", "wait 1.6");
		Assert.True (Shown ("GamewinDialog"));
	}

	[Fact]
	public void ArmedEnemyShootsInRangeFollowsWaypointsAndDies () {
		Launch ();
		Do ("press Play", "press Level4", "press Start");
		// An extra object tagged Enemy with no AI is added to the scene.
		new GameObject ("Dead enemy") { tag = "Enemy" };
		Do ("wait 2.1");
		var enemy = Get ("Enemy");
		var ai = enemy.GetComponent<EnemyAI> ();
		Assert.True (ai.Spotted);
		Assert.Equal (180, enemy.transform.eulerAngles.y, 1);
		Assert.Equal (3, Engine.objects.Count (g => g.name == "MuzzleFlash(Clone)"));
		// Moving the dog to z 40 loses it and stops the shots. Bringing it back to z -30 brings a
		// fourth flash within 0.1 s.
		Example.dog.transform.position = new Vector3 (0, 0, 40);
		Do ("wait 2", "touch Enemy, Waypoint1");
		Assert.False (ai.Spotted);
		Assert.Equal (3, Engine.objects.Count (g => g.name == "MuzzleFlash(Clone)"));
		Assert.Equal ("Waypoint2", ai.Current.gameObject.name);
		Example.dog.transform.position = new Vector3 (0, 0, -30);
		Do ("wait 0.1");
		Assert.Equal (4, Engine.objects.Count (g => g.name == "MuzzleFlash(Clone)"));
		// Reaching Destination sets the next waypoint back to Waypoint1 and stops walking. Hitting
		// the vehicle then removes the AI, capsule collider and rigidbody.
		Do ("touch Enemy, Waypoint2", "touch Enemy, Destination");
		Assert.Equal ("Waypoint1", ai.Current.gameObject.name);
		Assert.False (ai.isWalking);
		Do ("hit Enemy, Vehicle");
		// The casts let ?? chain across component types, so the assertion passes only if all three
		// are gone.
		Assert.Null ((Component)enemy.GetComponent<EnemyAI> () ?? (Component)enemy.GetComponent<CapsuleCollider> () ?? enemy.GetComponent<Rigidbody> ());
	}

	[Fact]
	public void CatchingTheArmedEnemyWinsAndStopsItsAI () {
		Launch ();
		// Catching the enemy disables its AI without setting Death and wins after 1.6 s.
		Do ("press Play", "press Level4", "press Start", "touch Enemy", "wait 1.6");
		Assert.False (Get ("Enemy").GetComponent<EnemyAI> ().enabled);
		Assert.False (Get ("Enemy").GetComponent<Animator> ().parameters.ContainsKey ("Death"));
		Assert.True (Shown ("GamewinDialog"));
	}

	[Fact]
	public void ZoomSwingsTheScaleForEver () {
		Launch ();
		var play = Get ("Play").transform;
		// The scale reaches 2 at 1 s, 1.5 at 1.5 s and 1 at 2 s, and keeps swinging.
		GameManager.Instance.ZoomInOutModifier (play.gameObject, 1, 2, 2, 2);
		Do ("wait 1");
		Assert.Equal (2, play.localScale.x, 1);
		Do ("wait 0.5");
		Assert.Equal (1.5, play.localScale.y, 1);
		Do ("wait 0.5");
		Assert.Equal (1, play.localScale.z, 1);
	}

	[Fact]
	public void GetBoolFallsBackOnlyWhenTheKeyIsMissing () {
		// The fallback true is used only when the key is missing. A stored "off=0" still reads
		// false.
		File.WriteAllText ("playerprefs.txt", "off=0\n");
		Assert.True (PlayerPrefsX.GetBool ("missing", true));
		Assert.False (PlayerPrefsX.GetBool ("off", true));
	}
}

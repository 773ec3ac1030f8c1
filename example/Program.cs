/*
 * Runs the game from a console. Start hands Build to Engine as its scene builder and loads scene
 * 0. Main then repeats a cycle: read a line, pass it to Do, print the state with Print, until
 * Engine.quit is set or input ends. Do turns each command into a button press, a key held for one
 * frame, a trigger or collision message, or a run of 0.02-second frames, and always ends with
 * Settle. Build refills the static panels and shown lists (and sets dog for gameplay), which Print
 * and Do read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Plays Unity's part: builds the game's three scenes with the real scripts, runs the frames and
// takes a player's commands, one a line.
public static class Example {
	/// <summary>
	/// Build clears both lists before every scene, so they only ever hold objects of the scene
	/// built last. Print names the active panels and describes the active shown objects.
	/// </summary>
	public static List<GameObject> panels = new List<GameObject> (), shown = new List<GameObject> ();
	/// <summary>
	/// Set only by BuildGamePlay and never cleared by Build. A touch command with one name uses it
	/// as the second object.
	/// </summary>
	public static GameObject dog;

	public static void Main () {
		// With the invariant culture, "wait 0.2" parses and Print's numbers are written with a
		// point on any machine locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Start ();
		Print ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			// Echoing piped input puts each command in the transcript just above the state it
			// produced.
			if (Console.IsInputRedirected) Console.WriteLine ("> " + line);
			Do (line);
			// Once a command sets Engine.quit, the state is not printed again and the loop ends.
			if (!Engine.quit) Print ();
		}
	}

	public static void Start () {
		// Must come before Engine.Load so the load can build scene 0. The Settle that follows lets
		// the new scripts start before the first Print.
		Engine.build = Build;
		Engine.Load (0);
		Settle ();
	}

	// press NAME | key NAME | touch A[, B] | hit A, B | wait SECONDS
	public static void Do (string line) {
		// The added space guarantees two parts, so words[1] always exists. "wait" gives ["wait",
		// ""], while "touch Man Bip01" gives ["touch", "Man Bip01"] because the count of 2 keeps
		// the rest together.
		var words = (line.Trim () + " ").Split (' ', 2, StringSplitOptions.TrimEntries);
		switch (words[0]) {
		case "press":
			// Names repeat across panels ("Back", "Replay", "Close"), so only active objects
			// count. The first of those that has a Button wins, in Engine.objects order.
			var button = Engine.objects.Where (g => g.name == words[1] && g.activeInHierarchy).Select (g => g.GetComponent<Button> ()).FirstOrDefault (x => x != null);
			if (button == null) Console.WriteLine ("no button " + words[1]);
			else button.Press ();
			break;
		case "key":
			// Enum.TryParse is case-sensitive and needs the exact KeyCode name: "Escape" works,
			// "Esc" does not.
			if (!Enum.TryParse (words[1], out KeyCode key)) { Console.WriteLine ("no key " + words[1]); break; }
			// The key is down for exactly one zero-length frame, then released, so scripts see a
			// single press.
			Engine.keys.Add (key);
			Engine.Frame (0);
			Engine.keys.Clear ();
			break;
		case "touch":
		case "hit":
			var args = words[1].Split (',', StringSplitOptions.TrimEntries);
			var a = GameObject.Find (args[0]);
			// With one name, the dog is the other party. "touch Man Bip01" sends the dog's
			// collider to the criminal's body object.
			var b = args.Length > 1 ? GameObject.Find (args[1]) : dog;
			if (a == null || b == null) { Console.WriteLine ("no such object"); break; }
			// A hit sends a Collision naming b. A touch sends b's own Collider, as a trigger
			// contact would.
			if (words[0] == "hit") a.SendMessage ("OnCollisionEnter", new Collision { gameObject = b });
			else a.SendMessage ("OnTriggerEnter", b.GetComponent<Collider> ());
			break;
		case "wait":
			if (!double.TryParse (words[1], out double seconds)) { Console.WriteLine ("no time " + words[1]); break; }
			// The time is split into 0.02-second frames, rounded: 1.6 s is 80 frames, 0.03 s
			// rounds 1.5 to 2, 0.01 s rounds 0.5 to 0 (no frame), and a negative time runs none.
			for (int i = (int)Math.Round (seconds / 0.02); i > 0; i--) Engine.Frame (0.02);
			break;
		default:
			Console.WriteLine ("commands: press NAME, key NAME, touch A[, B], hit A, B, wait SECONDS");
			break;
		}
		// Runs after every command, failed ones included.
		Settle ();
	}

	// Frames of no length, so that a load and the new scripts' Start happen before the screen is shown.
	static void Settle () {
		for (int i = 0; i < 3; i++) Engine.Frame (0);
	}

	public static void Print () {
		var live = Engine.objects.Where (g => g.activeInHierarchy).ToList ();
		Console.WriteLine ("== scene " + Application.loadedLevel + (Time.timeScale == 0 ? ", stopped" : "") + (AudioListener.pause ? ", sound paused" : ""));
		// A panel's x appears only when it is not 0, with at most one decimal: -7.5 shows "at x
		// -7.5", -900 shows "at x -900".
		Console.WriteLine ("panels: " + string.Join (", ", panels.Where (p => p.activeInHierarchy).Select (p => p.name + (p.transform.localPosition.x != 0 ? " at x " + p.transform.localPosition.x.ToString ("0.#") : ""))));
		foreach (var t in live.Select (g => g.GetComponent<Text> ()).Where (t => t != null && t.text != "")) Console.WriteLine (t.gameObject.name + ": " + t.text);
		// A button whose component is disabled is still listed, marked as locked.
		Console.WriteLine ("buttons: " + string.Join (", ", live.Select (g => g.GetComponent<Button> ()).Where (x => x != null).Select (x => x.gameObject.name + (x.enabled ? "" : " (locked)"))));
		foreach (var g in shown.Where (g => g.activeInHierarchy)) {
			var anim = g.GetComponent<Animator> ();
			var ai = g.GetComponent<EnemyAI> ();
			// Lists the names of the Animator parameters that are currently true.
			var states = anim == null ? "" : string.Concat (anim.parameters.Where (p => p.Value).Select (p => " " + p.Key));
			if (ai != null && ai.Current != null) states += ", next " + ai.Current.gameObject.name;
			// The tag is left out when it is "Untagged". The facing is the y rotation rounded to
			// whole degrees.
			Console.WriteLine (g.name + (g.tag == "Untagged" ? "" : " [" + g.tag + "]") + " at " + g.transform.position + " facing " + g.transform.eulerAngles.y.ToString ("0") + states);
		}
		// Counts every active copy made from a template, whatever it was copied from.
		int flashes = live.Count (g => g.name.EndsWith ("(Clone)"));
		if (flashes > 0) Console.WriteLine ("muzzle flashes: " + flashes);
	}

	/// <summary>
	/// The tag is set before parenting and activation. A null parent leaves the object at the root.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, bool active = true, string tag = "Untagged") {
		var g = new GameObject (name) { tag = tag };
		g.transform.parent = parent?.transform;
		g.SetActive (active);
		return g;
	}

	static GameObject Panel (string name, GameObject parent = null, bool active = true) {
		var p = Obj (name, parent, active);
		panels.Add (p);
		return p;
	}

	/// <summary>
	/// The action becomes the button's onClick, which Do's press command triggers through
	/// Button.Press.
	/// </summary>
	static Button Btn (string name, GameObject parent, Action click) {
		var b = Obj (name, parent).AddComponent<Button> ();
		b.onClick = click;
		return b;
	}

	static Text Txt (string name, GameObject parent = null) {
		return Obj (name, parent).AddComponent<Text> ();
	}

	/// <summary>
	/// Position is in the parent's space at height 0. width runs along x and depth along z, so
	/// Box("Wall", null, 0, 50, ..., 100, 1) is a 100-wide wall at z 50.
	/// </summary>
	static GameObject Box (string name, GameObject parent, float x, float z, string tag = "Untagged", float width = 1, float depth = 1) {
		var g = Obj (name, parent, true, tag);
		g.transform.localPosition = new Vector3 (x, 0, z);
		g.AddComponent<BoxCollider> ().size = new Vector3 (width, 2, depth);
		return g;
	}

	/// <summary>
	/// Scene 0 is the main menu, 1 the level selection, and any other number the gameplay scene.
	/// </summary>
	static void Build (int scene) {
		panels.Clear ();
		shown.Clear ();
		if (scene == 0) {
			var menu = Obj ("MainMenu");
			menu.AddComponent<LockInApps> ();
			var m = menu.AddComponent<MainMenuScript> ();
			menu.AddComponent<SoomlaFoo> ().purchaseIDs = new[] { "remove_ads", "donate" };
			m.helpScreen = Panel ("HelpScreen");
			m.ExitDialog = Panel ("ExitDialog");
			m.RateUs = Panel ("RateUs");
			// Menu buttons sit at the root, while Back, Yes, No and the rating buttons live inside
			// panels, so they can only be pressed while their panel is active.
			Btn ("Play", null, m.RaceBtnUp);
			Btn ("Help", null, m.HelpBtnUp);
			Btn ("MoreFun", null, m.MoreFun);
			Btn ("Rate", null, m.RateUsBtn);
			Btn ("RemoveAds", null, m.RemoveAdsUp);
			Btn ("Restore", null, m.RestoreBtnUp);
			Btn ("Back", m.helpScreen, m.HideHelpScreen);
			Btn ("Yes", m.ExitDialog, m.YesButtonUp);
			Btn ("No", m.ExitDialog, m.NoButtonUp);
			Btn ("RateNow", m.RateUs, m.RateUsBtnDG);
			Btn ("Feedback", m.RateUs, m.SendEmail);
			Btn ("NoThanks", m.RateUs, m.RateUsNo);
			// NewUpdate is a panel with no field in MainMenuScript. Only its Close button reaches
			// it, and the tests find it by name.
			Btn ("Close", Panel ("NewUpdate"), m.HideUpdateScreen);
		} else if (scene == 1) {
			var s = Obj ("Selection").AddComponent<SelectionScript> ();
			s.Loading = Panel ("Loading", null, false);
			for (int i = 1; i <= 6; i++) {
				// Copying i gives each lambda its own level. If i were captured directly, every
				// button would pass 7, the loop's final value.
				int level = i;
				var b = Btn ("Level" + level, null, () => s.TrackBtnUp (level));
				// Each level button gets a child named Lock, which the tests look up by that name.
				Obj ("Lock", b.gameObject);
				s.selectionButtons.Add (b);
			}
			Btn ("Back", null, s.BackButton);
		} else {
			BuildGamePlay ();
		}
	}

	static void BuildGamePlay () {
		var game = Obj ("GamePlay");
		var p = game.AddComponent<GamePlayScript> ();
		p.timerText = Txt ("Timer");
		p.Instruction = Panel ("Instruction", null, false);
		p.InstructionText = new[] { Txt ("Title", p.Instruction), Txt ("Text", p.Instruction) };
		// Hides the instruction panel before Continue runs.
		Btn ("Start", p.Instruction, () => { p.Instruction.SetActive (false); p.Continue (); });
		Btn ("Pause", null, p.Paused);
		Btn ("Help", null, p.showHelpScreen);
		p.PauseScreen = Panel ("PauseScreen", null, false);
		Btn ("Resume", p.PauseScreen, p.Continue);
		p.HelpScreen = Panel ("HelpScreen", null, false);
		Btn ("Close", p.HelpScreen, p.Continue);
		p.GameoverDialog = Panel ("GameoverDialog", null, false);
		p.GamewinDialog = Panel ("GamewinDialog", null, false);
		p.Next = Btn ("Next", p.GamewinDialog, p.NextBtn).gameObject;
		// Each of the three dialogs gets its own Replay and MainMenu buttons. Press picks
		// whichever one is in the active dialog.
		foreach (var dialog in new[] { p.PauseScreen, p.GameoverDialog, p.GamewinDialog }) {
			Btn ("Replay", dialog, p.replayBtn);
			Btn ("MainMenu", dialog, p.mainMenuBtn);
		}
		p.NextDialog = Panel ("NextDialog", null, false);
		var criminals = Panel ("Criminals", null, false);
		p.BGsound = Obj ("Music").AddComponent<AudioSource> ();
		p.LevelFail = Obj ("FailSound").AddComponent<AudioSource> ();
		p.LevelWin = Obj ("WinSound").AddComponent<AudioSource> ();

		dog = Box ("Dog", null, 0, 0, "Player");
		shown.Add (dog);
		var resetter = game.AddComponent<ObjectResetter> ();
		resetter.Player_Main = dog;
		resetter.Points = Enumerable.Range (0, 6).Select (i => Obj ("Spawn" + (i + 1)).transform).ToArray ();
		// i * 5 - 15 puts the six spawns at x -15, -10, -5, 0, 5, 10, all at z -30; for example
		// Spawn3 (i = 2) is at (-5, 0, -30).
		for (int i = 0; i < 6; i++) resetter.Points[i].position = new Vector3 (i * 5 - 15, 0, -30);
		// The four walls close a 100 by 100 square, from -50 to 50 on both x and z.
		Box ("Wall", null, 0, 50, "Untagged", 100, 1);
		Box ("Wall", null, 0, -50, "Untagged", 100, 1);
		Box ("Wall", null, 50, 0, "Untagged", 1, 100);
		Box ("Wall", null, -50, 0, "Untagged", 1, 100);

		// All six level roots start inactive.
		var levels = Enumerable.Range (1, 6).Select (i => Obj ("Level" + i, null, false)).ToArray ();
		p.Level1 = levels[0]; p.Level2 = levels[1]; p.Level3 = levels[2]; p.Level4 = levels[3]; p.Level5 = levels[4]; p.Level6 = levels[5];
		Box ("Bag", levels[0], 10, 0);
		Criminal (levels[1], "Man", 10, 10, criminals);
		Criminal (levels[2], "ManA", -20, 10, criminals);
		Criminal (levels[2], "ManB", 20, 20, criminals);

		var enemy = Box ("Enemy", levels[3], 0, -20, "Enemy");
		enemy.AddComponent<Animator> ();
		enemy.AddComponent<Rigidbody> ();
		enemy.AddComponent<CapsuleCollider> ();
		var ai = enemy.AddComponent<EnemyAI> ();
		ai.Player = dog;
		// Its copies, named "MuzzleFlash(Clone)", are what Print and the tests count.
		ai.MuzzleFlash = new GameObject ("MuzzleFlash");
		Engine.objects.Remove (ai.MuzzleFlash); // a prefab, not in the scene
		ai.MuzzleParent = Obj ("Gun", enemy).transform;
		ai.Health = 100;
		ai.Range = 15;
		ai.isWalking = true;
		// The enemy's waypoints are at (30, 0) and (30, 30).
		ai.Waypoint = new[] { Box ("Waypoint1", levels[3], 30, 0, "Waypoint").transform, Box ("Waypoint2", levels[3], 30, 30, "Waypoint").transform };
		Box ("Destination", levels[3], -30, 30, "Destination");
		Box ("Vehicle", levels[3], 40, -40, "Vehicle");
		var attack = enemy.AddComponent<DogAttack> ();
		attack.Parent = enemy;
		attack.Criminals = criminals;
		shown.Add (enemy);

		// i * 10 - 25 places the four police at x -15, -5, 5, 15, z 10.
		p.Level4_Police = Enumerable.Range (1, 4).Select (i => Box ("Police" + i, levels[4], i * 10 - 25, 10, "Police")).ToArray ();
		shown.AddRange (p.Level4_Police);
		// Bombs, cameras and fires share x -20, 0 and 20. Bombs and fires stand at z 20, cameras
		// at z 15.
		p.bomb = Enumerable.Range (1, 3).Select (i => Box ("Bomb" + i, levels[5], i * 20 - 40, 20)).ToArray ();
		p.camera = Enumerable.Range (1, 3).Select (i => Box ("BombCamera" + i, levels[5], i * 20 - 40, 15)).ToArray ();
		p.fire = Enumerable.Range (1, 3).Select (i => Box ("Fire" + i, levels[5], i * 20 - 40, 20)).ToArray ();
		// Cameras and fires start hidden.
		foreach (var g in p.camera.Concat (p.fire)) g.SetActive (false);
		shown.AddRange (p.bomb.Concat (p.camera).Concat (p.fire));
		p.BGsound.Play ();
	}

	static void Criminal (GameObject level, string name, float x, float z, GameObject criminals) {
		// The moving man carries the controller, Animator and movement. Its child "NAME Bip01" at
		// the same spot carries the minimap item and DogAttack, with Parent pointing back to the
		// man, and it is this child that touch commands target.
		var man = Box (name, level, x, z);
		man.AddComponent<CharacterController> ();
		man.AddComponent<Animator> ();
		man.AddComponent<CharacterMovement> ();
		var body = Box (name + " Bip01", man, 0, 0);
		body.AddComponent<bl_MiniMapItem> ();
		var attack = body.AddComponent<DogAttack> ();
		attack.Parent = man;
		attack.Criminals = criminals;
		shown.Add (man);
	}
}

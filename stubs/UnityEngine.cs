// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only what the game's scripts call,
// plus Engine, the hooks a host program uses to load scenes and run frames.
// Rotations turn about the vertical axis only; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject> ();
		public static Action<int> build;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		public static bool quit;
		internal static double clock;
		internal static int pending = -1;

		public static void Load (int scene) {
			pending = -1;
			objects.Clear ();
			Application.loadedLevel = scene;
			build (scene);
		}

		public static void Frame (double seconds) {
			Time.deltaTime = (float)(seconds * Time.timeScale);
			clock += seconds * Time.timeScale;
			var scripts = objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (var m in scripts) if (!m.awoken && m.Live) { m.awoken = true; m.Call ("Awake"); }
			foreach (var m in scripts) if (!m.started && m.enabled && m.Live) {
				m.started = true;
				if (m.Call ("Start") is IEnumerator e) m.StartCoroutine (e);
			}
			foreach (var m in scripts) if (m.started && m.enabled && m.Live) m.Call ("Update");
			foreach (var m in scripts) if (m.Live) m.Tick ();
			if (pending >= 0) Load (pending);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// This stub casts the original to GameObject, so passing a component throws, and it copies
		/// no child objects. Unity clones any Object, and a GameObject along with its whole
		/// hierarchy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var copy = new GameObject (source.name + "(Clone)") { tag = source.tag };
			copy.SetActive (source.activeSelf);
			foreach (var c in source.components.Where (c => !(c is Transform))) copy.Add ((Component)c.MemberwiseClone ());
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// The object goes at once here, and its child objects stay in the scene. Unity waits until
		/// the current frame's update loop ends, then also destroys the children.
		/// </summary>
		public static void Destroy (Object obj) {
			obj.destroyed = true;
			if (obj is Component c) c.gameObject.components.Remove (c);
			else Engine.objects.Remove ((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public List<Component> components = new List<Component> ();
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { activeSelf = value; }
		public T AddComponent<T> () where T : Component, new() { return (T)Add (new T ()); }
		public T GetComponent<T> () where T : class { return components.OfType<T> ().FirstOrDefault (); }

		internal Component Add (Component c) {
			c.gameObject = this;
			if (c is MonoBehaviour m) { m.awoken = m.started = false; m.routines = new List<Routine> (); m.invokes = new List<Routine> (); }
			components.Add (c);
			return c;
		}

		public void SendMessage (string methodName, object value) {
			// Missing receivers pass silently here. Unity's default for SendMessage logs an error
			// when no script on the object has the method.
			foreach (var m in components.OfType<MonoBehaviour> ().ToList ()) m.Call (methodName, value);
		}

		public static GameObject Find (string name) {
			// This stub matches the exact name only. Unity's Find also accepts a slash-separated
			// path through the hierarchy.
			return Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	class Routine {
		public IEnumerator steps;
		public string method;
		public double due, rate;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Routine> routines, invokes;

		internal bool Live { get { return !destroyed && gameObject.activeInHierarchy; } }

		internal object Call (string method, params object[] args) {
			var info = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null) return null;
			try {
				return info.Invoke (this, info.GetParameters ().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
				return null;
			}
		}

		public void StartCoroutine (IEnumerator routine) {
			var r = new Routine { steps = routine };
			routines.Add (r);
			Step (r);
		}

		void Step (Routine r) {
			if (r.steps.MoveNext ()) r.due = Engine.clock + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
			else routines.Remove (r);
		}

		public void StopAllCoroutines () { routines.Clear (); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			invokes.Add (new Routine { method = methodName, due = Engine.clock + time, rate = repeatRate });
		}

		public void CancelInvoke (string methodName) { invokes.RemoveAll (i => i.method == methodName); }

		internal void Tick () {
			foreach (var r in routines.ToList ()) if (routines.Contains (r) && Engine.clock + 1e-6 >= r.due) Step (r);
			foreach (var i in invokes.ToList ())
				while (invokes.Contains (i) && Engine.clock + 1e-6 >= i.due) { i.due += i.rate; Call (i.method); }
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		public List<Transform> children = new List<Transform> ();
		public Vector3 localPosition, localScale = new Vector3 (1, 1, 1), eulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set { parentTransform?.children.Remove (this); parentTransform = value; value?.children.Add (this); }
		}
		public Vector3 position {
			// The parent's rotation and scale are ignored here, so a child only shifts with its
			// parent. In Unity it also turns and scales with the parent.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Quaternion rotation {
			get { return new Quaternion { eulerAngles = eulerAngles }; }
			set { eulerAngles = value.eulerAngles; }
		}
		/// <summary>
		/// This always gives world up, whatever the rotation. Unity's transform.up follows the
		/// object's rotation.
		/// </summary>
		public Vector3 up { get { return Vector3.up; } }

		public Vector3 TransformDirection (Vector3 direction) {
			double a = eulerAngles.y * Math.PI / 180, cos = Math.Cos (a), sin = Math.Sin (a);
			return new Vector3 ((float)(direction.x * cos + direction.z * sin), direction.y, (float)(direction.z * cos - direction.x * sin));
		}

		public void LookAt (Vector3 worldPosition) {
			var d = worldPosition - position;
			// Only the yaw turns here, so the object never tilts up or down. Unity's LookAt also
			// pitches toward the target.
			if (d.x != 0 || d.z != 0) eulerAngles = new Vector3 (0, (float)(Math.Atan2 (d.x, d.z) * 180 / Math.PI), 0);
		}

		public Transform FindChild (string name) { return children.FirstOrDefault (c => c.gameObject.name == name); }
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 forward = new Vector3 (0, 0, 1), up = new Vector3 (0, 1, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float k) { return new Vector3 (a.x * k, a.y * k, a.z * k); }
		public static float Distance (Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z); }
		public override string ToString () { return string.Format ("({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
	}

	public struct Color {
		public static Color red;
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine (message); }
		/// <summary>
		/// Nothing is drawn here. Unity draws the line in the scene view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) { }
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public class CapsuleCollider : Collider { }

	public class CharacterController : Collider {
		/// <summary>
		/// The motion is applied whole here, with no collisions and no grounding. Unity's
		/// CharacterController.Move stops at colliders.
		/// </summary>
		public void Move (Vector3 motion) { transform.position = transform.position + motion; }
	}

	public class Rigidbody : Component { }

	public class Collision {
		public GameObject gameObject;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// The nearest enabled box of an active object that the ray enters within maxDistance.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit ();
			float nearest = maxDistance;
			foreach (var box in Engine.objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<BoxCollider> ())) {
				if (!box.enabled) continue;
				float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
				var at = box.transform.position;
				float[] c = { at.x, at.y, at.z }, s = { box.size.x, box.size.y, box.size.z };
				float enter = 0, exit = float.MaxValue;
				bool inside = true;
				for (int i = 0; i < 3; i++) {
					float low = c[i] - s[i] / 2, high = c[i] + s[i] / 2;
					inside &= o[i] >= low && o[i] <= high;
					if (d[i] == 0) { if (o[i] < low || o[i] > high) exit = -1; continue; }
					float a = (low - o[i]) / d[i], b = (high - o[i]) / d[i];
					enter = Math.Max (enter, Math.Min (a, b));
					exit = Math.Min (exit, Math.Max (a, b));
				}
				if (!inside && enter <= exit && enter <= nearest) { nearest = enter; hitInfo.collider = box; }
			}
			return hitInfo.collider != null;
		}
	}

	public class Animator : Behaviour {
		public Dictionary<string, bool> parameters = new Dictionary<string, bool> ();
		public void SetTrigger (string name) { parameters[name] = true; }
		public void SetBool (string name, bool value) { parameters[name] = value; }
	}

	public class AudioClip { }

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public void Play () { isPlaying = true; Console.WriteLine ("sound: " + gameObject.name + " plays"); }
		public void Stop () { isPlaying = false; Console.WriteLine ("sound: " + gameObject.name + " stops"); }
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class Camera : Behaviour { }

	public enum RuntimePlatform { Android }

	public enum KeyCode { Escape }

	public static class Application {
		public static int loadedLevel;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static void LoadLevel (int index) { Engine.pending = index; }
		public static void OpenURL (string url) { Console.WriteLine ("open: " + url); }
		public static void Quit () { Engine.quit = true; Console.WriteLine ("quit"); }
	}

	public static class Input {
		public static bool GetKey (KeyCode key) { return Engine.keys.Contains (key); }
	}

	// Kept in playerprefs.txt in the working directory, one key=value a line, as a device keeps them.
	public static class PlayerPrefs {
		const string file = "playerprefs.txt";

		static Dictionary<string, string> Read () {
			return File.Exists (file) ? File.ReadAllLines (file).Where (l => l.Contains ('=')).Select (l => l.Split ('=', 2)).ToDictionary (p => p[0], p => p[1]) : new Dictionary<string, string> ();
		}

		static void Write (string key, string value) {
			var all = Read ();
			all[key] = value;
			File.WriteAllLines (file, all.Select (p => p.Key + "=" + p.Value));
		}

		public static bool HasKey (string key) { return Read ().ContainsKey (key); }
		public static int GetInt (string key, int defaultValue = 0) { return Read ().TryGetValue (key, out var v) && int.TryParse (v, out var i) ? i : defaultValue; }
		public static void SetInt (string key, int value) { Write (key, value.ToString ()); }
		public static void SetString (string key, string value) { Write (key, value); }
	}

	public class WWW {
		public static string EscapeURL (string s) { return System.Net.WebUtility.UrlEncode (s); }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Button : Behaviour {
		public Action onClick;
		public void Press () { if (enabled && gameObject.activeInHierarchy) onClick?.Invoke (); }
	}
}

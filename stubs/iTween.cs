// Stand-in for iTween, a tween library: MoveTo and ScaleTo really move or scale the object
// to the target over `time` seconds of game time; pingPong swings back and forth for ever.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// iTween also has many more ease types, and a plain loop type besides none and pingPong.
	/// </summary>
	public enum EaseType { linear, easeOutBounce }
	public enum LoopType { none, pingPong }

	Vector3 from, to;
	float time, elapsed;
	bool scale, local, bounce, pingPong;

	public static Hashtable Hash (params object[] args) {
		var hash = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, args, false); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, args, true); }

	static void Launch (GameObject target, Hashtable args, bool scale) {
		var tween = target.AddComponent<iTween> ();
		tween.scale = scale;
		tween.local = args["islocal"] is true;
		tween.from = tween.Value;
		tween.to = args["position"] is Vector3 p ? p : new Vector3 (Number (args, "x", tween.from.x), Number (args, "y", tween.from.y), Number (args, "z", tween.from.z));
		tween.time = Number (args, "time", 1);
		tween.bounce = args["easeType"] is EaseType e && e == EaseType.easeOutBounce;
		tween.pingPong = args["loopType"] is LoopType l && l == LoopType.pingPong;
	}

	static float Number (Hashtable args, string key, float otherwise) {
		return args[key] == null ? otherwise : Convert.ToSingle (args[key]);
	}

	Vector3 Value {
		get { return scale ? transform.localScale : local ? transform.localPosition : transform.position; }
		set { if (scale) transform.localScale = value; else if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Update () {
		elapsed += Time.deltaTime;
		float k = Math.Min (elapsed / time, 1);
		if (pingPong) { k = elapsed / time % 2; if (k > 1) k = 2 - k; }
		if (bounce) k = 1 - Math.Abs ((float)Math.Cos (k * 3 * Math.PI / 2)) * (1 - k) * (1 - k);
		Value = from + (to - from) * k;
		if (!pingPong && elapsed >= time) Destroy (this);
	}
}

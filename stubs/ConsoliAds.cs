// Stand-in for the ConsoliAds ad network's SDK: it shows no ads, it prints what would show.
using UnityEngine;

public class ConsoliAds {
	public static readonly ConsoliAds Instance = new ConsoliAds ();
	public string supportEmail = "support@policedog.example", productName = "Police Dog", bundleVersion = "1.0", platform = "Android";

	public void ShowBanner () { System.Console.WriteLine ("ad: banner shown"); }
	public void HideBanner () { System.Console.WriteLine ("ad: banner hidden"); }
	public void ShowSequence (int sequence) { System.Console.WriteLine ("ad: sequence " + sequence); }
	public string MoreFunURL () { return "market://search?q=pub:ConsoliAds"; }
	public string RateUsURL () { return "market://details?id=com.policedog.sniffer"; }
	public void LogEvent (string name, string screen, string action, int value) { Debug.Log ("event: " + name + " " + screen + " " + action); }
}

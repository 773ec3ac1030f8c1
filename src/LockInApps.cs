/*
 * On the first run, detected by a missing or false isFirstTime key, writes default preferences.
 * Ads are on, the user has not rated, and level 1 is unlocked.
 */
using UnityEngine;

public class LockInApps : MonoBehaviour {

	// Use this for initialization

	void Start () 
	{
		if (PlayerPrefsX.GetBool ("isFirstTime", false) == false) {
			PlayerPrefsX.SetBool ("isFirstTime", true);
			PlayerPrefsX.SetBool ("sms_unlock_remove_ads", false);
			PlayerPrefsX.SetBool ("Rate_us", false);
			PlayerPrefs.SetInt ("rating_dialog", 0); 
			PlayerPrefs.SetInt ("trackcounter", 1);
		} 
	}
}

/*
 * Controls the main menu. On entry it may show the rate-us dialog, counts visits in ratecount and
 * shows ads unless the remove-ads flag is set. isMainMenuEnable works as a modal lock: opening
 * help, exit or rate dialogs clears it, and most menu buttons then ignore presses until a close
 * handler sets it again. Other handlers open the store, mail or rating pages and record the
 * remove-ads purchase.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	public GameObject helpScreen;
	public GameObject ExitDialog;
	public GameObject RateUs;

	private bool isMainMenuEnable;
	// Use this for initialization
	void Start () {
		Time.timeScale = 1.0f;
		isMainMenuEnable = true;
		ExitDialog.SetActive (false);
		RateUs.SetActive (false);
		helpScreen.SetActive (false);

		// IsFirstTime starts false and is set true below, so the first menu visit after launch
		// never shows the dialog. On later visits it shows if the user has not rated. If they have
		// rated, it shows only when ratecount is a multiple of 7, such as 7 or 14.
		if (GameManager.Instance.IsFirstTime) {
						if (PlayerPrefsX.GetBool ("Rate_us") == false) { // user not rated before
								RateUs.SetActive (true);
								isMainMenuEnable = false;
						} else if (GameManager.Instance.ratecount % 7 == 0) {//if user is rated before
								RateUs.SetActive (true);
								isMainMenuEnable = false;
						}
				} 
		GameManager.Instance.ratecount++;
		GameManager.Instance.IsFirstTime = true;
		ConsoliAds.Instance.HideBanner();
		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) { 
			ConsoliAds.Instance.ShowSequence(0);
			ConsoliAds.Instance.ShowBanner(); 
		}
	}


	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// GetKey is true on every frame the key is held, so the dialog is reopened each frame
			// until the key is released.
			if (Input.GetKey (KeyCode.Escape)) {
				ExitDialog.SetActive (true);
				isMainMenuEnable = false;
			}
		}
	}

	public void RaceBtnUp ()
	{
		if (isMainMenuEnable) {
			// Taking the lock first keeps a second press from starting another load.
			isMainMenuEnable = false;
			Application.LoadLevel (1);
		}
	}

	public void HelpBtnUp ()
	{
		if (isMainMenuEnable) {
			isMainMenuEnable = false;
			ConsoliAds.Instance.HideBanner ();
			helpScreen.SetActive(true);
		}
	}

	public void MoreFun ()
	{ 
		if (isMainMenuEnable) {
			Application.OpenURL (ConsoliAds.Instance.MoreFunURL());
		}
	}

	public void HideHelpScreen ()
	{
		isMainMenuEnable = true;
		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) { 
		ConsoliAds.Instance.ShowBanner ();} 
		helpScreen.SetActive (false);
	} 

	public void YesButtonUp()
	{
		Application.Quit ();
	}
	public void NoButtonUp()
	{
		ExitDialog.SetActive (false);
		isMainMenuEnable = true;
	}

	public void HideUpdateScreen()
	{
		animateDialog(GameObject.Find("NewUpdate"), new Vector3(-8f, 0, 0));
		isMainMenuEnable = true;
	}

	public void SendEmail() {
		isMainMenuEnable = true;
		RateUs.SetActive (false);
		string email = ConsoliAds.Instance.supportEmail;
		// Joins the product name, version and platform with | separators, then escapes the result
		// for use in a mailto link.
		string subject = MyEscapeURL ("Feeback:"+ConsoliAds.Instance.productName +"|V" +ConsoliAds.Instance.bundleVersion +"|"+ConsoliAds.Instance.platform);
		string body = MyEscapeURL ("");
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
		ConsoliAds.Instance.LogEvent ("ButtonClick", "MainMenuScreen", "LaterButtonpress", 0);
		}

	private string MyEscapeURL (string url)
	{
		// EscapeURL encodes spaces as + and literal plus signs as %2B. Replacing + with %20
		// therefore changes only spaces, which a mailto link needs in that form.
		return WWW.EscapeURL (url).Replace ("+", "%20");
	}

	public void RateUsBtn()
	{
		if (isMainMenuEnable) {
			PlayerPrefsX.SetBool ("Rate_us", true);
			isMainMenuEnable = true;
			RateUs.SetActive (false);
			// Stores the local time in the current culture's default format.
			PlayerPrefs.SetString ("RatingDate", System.DateTime.Now.ToString ());
			Application.OpenURL (ConsoliAds.Instance.RateUsURL ());
		}
		
	}
	/// <summary>
	/// Does the same as RateUsBtn without checking isMainMenuEnable. It therefore works while the
	/// rate dialog holds the lock.
	/// </summary>
	public void RateUsBtnDG()
	{
		isMainMenuEnable = true;
		PlayerPrefsX.SetBool ("Rate_us", true);
		RateUs.SetActive (false);
		PlayerPrefs.SetString ("RatingDate", System.DateTime.Now.ToString ());
		Application.OpenURL (ConsoliAds.Instance.RateUsURL ());
	}

	public void RemoveAdsUp()//for soomla implementation
	{
			if (isMainMenuEnable) {
				Debug.Log("button click: " + Soomla.SoomlaTest.goods[0].ItemId);
				Soomla.Store.StoreInventory.BuyItem(Soomla.SoomlaTest.goods[0].ItemId);
		}
		// The event is logged even when the lock blocks the purchase.
		ConsoliAds.Instance.LogEvent ("ButtonClick", "MainMenuScreen", "RemoveAds", 0);

	}

	public void remove_ads()
	{
		// Hides the banner only when the flag changes from false to true, so repeated calls do
		// nothing.
		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) {
			PlayerPrefsX.SetBool ("sms_unlock_remove_ads", true); 
			ConsoliAds.Instance.HideBanner ();
		}
	}

	private void animateDialog (GameObject gameObj, Vector3 points)
	{
		iTween.MoveTo (gameObj, iTween.Hash ("position", points, "islocal", true, "easeType", iTween.EaseType.easeOutBounce, "time", 0.5f));
	}

	public void RestoreBtnUp ()
	{			
		Soomla.Store.SoomlaStore.RestoreTransactions ();
	}

	public void RateUsNo(){
		// Slides the rate dialog out to local x -900 with a bounce instead of deactivating it.
		iTween.MoveTo( RateUs,iTween.Hash("x",-900,"islocal",true,"easeType",iTween.EaseType.easeOutBounce,"time",0.5f));
		isMainMenuEnable = true;
	}
	void OnApplicationPause(bool pauseStatus) {
		Debug.Log ("Game is exit from MainMenu  scene****************************");
	}

}

/*
 * Builds the level selection screen. Buttons below the stored trackcounter are enabled and
 * unlocked, and the rest are disabled. Picking a level stores its number in
 * GameManager.currentLevel and loads the gameplay scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectionScript : MonoBehaviour {

	public GameObject Loading;
	public List<Button> selectionButtons = new List<Button> ();

	void Start ()
	{
		for (int i = 0; i < selectionButtons.Count; i++)
		{
			// With trackcounter 3, buttons 0 to 2 are usable. Every other button stays disabled
			// and keeps its Lock child visible.
			if(i < PlayerPrefs.GetInt("trackcounter", 0))
			{
				selectionButtons[i].enabled = true;
				selectionButtons[i].gameObject.transform.FindChild("Lock").gameObject.SetActive(false);
			}
			else
			{
				selectionButtons[i].enabled = false;
			}
			
			
		}
		
		if (PlayerPrefsX.GetBool ("sms_unlock_remove_ads") == false) { 
			ConsoliAds.Instance.ShowSequence (1);}
	}
	
	void Update () {
		
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Escape)) {
				// GetKey is true on every frame the key is held, so a held key keeps requesting
				// the main menu.
				Application.LoadLevel (0);
			}
		}
	}
	
	public void TrackBtnUp(int trackNum)
	{
		Debug.Log("Track Number "+trackNum);
		GameManager.Instance.currentLevel = trackNum;
		Loading.SetActive(true);
		Application.LoadLevel(2);
	}

	public void BackButton()
	{
		Application.LoadLevel(0);
	}
	
}

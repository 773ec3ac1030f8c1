/*
 * Initializes the in-app store with the configured purchase IDs and attaches handlers to its
 * events. Only OnMarketPurchase changes game state: completing the purchase whose ID is
 * purchaseIDs[0] sets the remove-ads flag and hides the banner. Every handler logs its event and
 * appends the same text to storeLog.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class SoomlaFoo : MonoBehaviour {

	public string[] purchaseIDs;
	/// <summary>
	/// Starts as a placeholder text. Each handled event appends its message with no separator.
	/// </summary>
	private string storeLog = "<nothing>";

	void Start () {
		Debug.Log ("Initialize Soomla Foo Purchase Items No-"+purchaseIDs.Length);
		SoomlaStore.Initialize(new Soomla.SoomlaTest(purchaseIDs));
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
	}

	public void OnMarketPurchaseStarted (PurchasableVirtualItem pvi)
	{
		Debug.Log("OnMarketPurchaseStarted: "+pvi.ItemId);
		storeLog += "OnMarketPurchaseStarted: "+pvi.ItemId;
	}

	public void OnItemPurchaseStarted (PurchasableVirtualItem pvi)
	{
		Debug.Log("OnItemPurchaseStarted: "+pvi.ItemId);
		storeLog += "OnItemPurchaseStarted: "+pvi.ItemId;
	}

	public void OnMarketPurchase (PurchasableVirtualItem pvi, string item, Dictionary<string,string> parameters)
	{
		Debug.Log("OnMarketPurchase: "+pvi.ItemId);
	
		// Both indexes are read on every completed purchase, so purchaseIDs needs at least two
		// entries.
		if (pvi.ItemId == purchaseIDs [0]) {
			Debug.Log ("Test Purchased Successfully !");
			PlayerPrefsX.SetBool ("sms_unlock_remove_ads", true); 
			ConsoliAds.Instance.HideBanner ();
		}
		if (pvi.ItemId == purchaseIDs [1]) {
			Debug.Log ("Test Purchased Successfully !");
		}

		storeLog += "OnMarketPurchase: "+pvi.ItemId;
	}

	public void OnItemPurchased (PurchasableVirtualItem pvi, string item)
	{
		Debug.Log("OnItemPurchased: "+pvi.ItemId);
		storeLog += "OnItemPurchased: "+pvi.ItemId;
	}

	public void OnStoreControllerInitialized()
	{
		Debug.Log("OnStoreControllerInitialized");
		storeLog += "OnStoreControllerInitialized";

	}

	public void OnUnexpectedErrorInStore(string err)
	{
		Debug.Log("OnUnexpectedErrorInStore"+err);
		storeLog += "OnUnexpectedErrorInStore"+err;

	}
}

// Stand-in for the Soomla store, a billing SDK: a market purchase is never paid here. Only a test's
// own call may set paid, and then a purchase of a known item completes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store {
	public interface IStoreAssets {
		PurchasableVirtualItem[] GetGoods ();
	}

	public class PurchasableVirtualItem {
		public string ItemId;
		public PurchasableVirtualItem (string itemId) { ItemId = itemId; }
	}

	public static class StoreEvents {
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted, OnItemPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<string> OnUnexpectedErrorInStore;
	}

	public static class SoomlaStore {
		internal static IStoreAssets assets;
		internal static bool paid;

		public static void Initialize (IStoreAssets storeAssets) { assets = storeAssets; }
		/// <summary>
		/// This stub only prints a line; Soomla's real call asks the market to restore earlier
		/// purchases and raises store events for them.
		/// </summary>
		public static void RestoreTransactions () { Console.WriteLine ("store: restore asked, nothing was paid"); }
	}

	public static class StoreInventory {
		public static void BuyItem (string itemId) {
			var item = SoomlaStore.assets?.GetGoods ().FirstOrDefault (g => g.ItemId == itemId);
			if (item == null) {
				StoreEvents.OnUnexpectedErrorInStore?.Invoke ("unknown item " + itemId);
				return;
			}
			Console.WriteLine ("store: market purchase of " + itemId + " started");
			StoreEvents.OnMarketPurchaseStarted?.Invoke (item);
			if (!SoomlaStore.paid) {
				Console.WriteLine ("store: " + itemId + " not paid");
				return;
			}
			Console.WriteLine ("store: " + itemId + " paid");
			StoreEvents.OnMarketPurchase?.Invoke (item, "", new Dictionary<string, string> ());
			StoreEvents.OnItemPurchased?.Invoke (item, "");
		}
	}
}

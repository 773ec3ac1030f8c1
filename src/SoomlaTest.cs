using Soomla.Store;

namespace Soomla {
	// The game's store assets: one item for each purchase id.
	public class SoomlaTest : IStoreAssets {
		public static PurchasableVirtualItem[] goods;

		public SoomlaTest (string[] purchaseIDs)
		{
			goods = new PurchasableVirtualItem[purchaseIDs.Length];
			for (int i = 0; i < purchaseIDs.Length; i++)
			{
				goods[i] = new PurchasableVirtualItem (purchaseIDs[i]);
			}
		}

		public PurchasableVirtualItem[] GetGoods ()
		{
			return goods;
		}
	}
}

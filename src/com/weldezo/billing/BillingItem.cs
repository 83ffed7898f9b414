namespace com.weldezo.billing
{
	/// <summary>
	/// One item the game sells. id is the game's own name; storeId is the store's product id,
	/// which BillingWrapper.AddBillingItem prefixes per platform. price is the store's price text.
	/// notStoreItem items are paid with coins and never go to the store.
	/// </summary>
	public class BillingItem
	{
		public string id;
		public string storeId;
		public string name;
		public string price = string.Empty;
		/// <summary>
		/// A permanent (non-consumable) item, kept in the store inventory and restorable.
		/// </summary>
		public bool isPernament;
		public bool notStoreItem;
	}
}

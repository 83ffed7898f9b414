namespace com.weldezo.billing
{
	using System.Collections.Generic;
	
	/// <summary>
	/// Result of a billing request, sent through BillingWrapper.OnBillingRequestReturn. INVENTORY
	/// lists the owned store ids in purchasedIds; PURCHASE names the item in storeId.
	/// </summary>
	public class BillingResponse
	{
		public BillingAction action;
		public bool error;
		public bool cancel;
		public List<string> purchasedIds = new List<string>();
		public string storeId;
		public BillingPurchaseItemResponseState purchaseState = BillingPurchaseItemResponseState.NONE;
		public string errorMessage;
	}
}

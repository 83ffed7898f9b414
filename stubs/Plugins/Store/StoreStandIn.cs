// Stand-in for the app stores behind BillingWrapper (Google Play, App Store, Amazon): the user
// owns nothing and no payment is ever taken, so every purchase fails. Only a test may set
// PayNextPurchase to have the next purchase paid.
using System.Collections.Generic;

public static class StoreStandIn
{
	/// <summary>
	/// Set by tests only: the next purchase is paid, then the flag clears itself.
	/// </summary>
	public static bool PayNextPurchase;

	/// <summary>
	/// Asks the store to charge for p_storeId. True only when a test set PayNextPurchase.
	/// </summary>
	public static bool Pay(string p_storeId)
	{
		bool paid = PayNextPurchase;
		PayNextPurchase = false;
		return paid;
	}

	/// <summary>
	/// Store ids the user owns: always none.
	/// </summary>
	public static List<string> GetOwnedItems()
	{
		return new List<string>();
	}
}

namespace com.weldezo.billing
{
	/// <summary>
	/// NONE is zero, so an unset result never reads as a success.
	/// </summary>
	public enum BillingPurchaseItemResponseState
	{
		NONE,
		SUCCESS,				// puchased success
		AUTO_BYPASS,			// auto puchased success  
		CANCEL,					// user cancel  
		NO_CONNECTION,			// no connection  cant localize
		BILLING_NOT_SUPPORT,	// billing not support 
		QUERY_SKU_ERROR,		// error in query sku detail
		UNAVAILABLE,			// can't connection to play-store
		/// <summary>
		/// The misspelled member name is part of the type; renaming it changes all code that uses
		/// it.
		/// </summary>
		COMSUME_FAIL,			// can't consume
		WAS_PURCHASED,			// item is owned
		PURCHASE_ERROR			// purchase error
	}
}

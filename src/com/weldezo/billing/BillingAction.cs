/*
 * Six billing actions numbered zero to five, starting with INIT.
 */
namespace com.weldezo.billing
{
	public enum BillingAction
	{
		INIT,
		BILLING_SUPPORT,
		INVENTORY,
		PURCHASE,
		CONSUME,
		GET_USER
	}
}

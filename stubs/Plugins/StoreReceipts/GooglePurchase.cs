// Stand-in for the Google Play billing plug-in's purchase record: plain data.
public class GooglePurchase
{
	public string orderId;
	public string productId;
	public string purchaseToken;
	public string signature;
}

// Stand-in for the Amazon in-app purchasing plug-in's receipt: plain data.
public class AmazonReceipt
{
	public string sku;
	public string token;
	public bool verified;
}

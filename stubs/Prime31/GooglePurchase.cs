// Stand-in for Prime31's GooglePurchase and GoogleSkuInfo: plain records of a purchase and of a product.
public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled }

	/// <summary>
	/// Prime31's purchase also carries orderId and developerPayload, which this record lacks.
	/// </summary>
	public string productId { get; }
	public GooglePurchaseState purchaseState { get; }
	public string purchaseToken { get; }
	public long purchaseTime { get; }
	public string signature { get; }

	public GooglePurchase (string productId, GooglePurchaseState purchaseState, string purchaseToken, long purchaseTime, string signature)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
		this.purchaseToken = purchaseToken;
		this.purchaseTime = purchaseTime;
		this.signature = signature;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; }
	public string title { get; }
	public string description { get; }
	public string price { get; }
	public string priceAmountMicros { get; }
	public string priceCurrencyCode { get; }

	public GoogleSkuInfo (string productId, string title, string description, string price, string priceAmountMicros, string priceCurrencyCode)
	{
		this.productId = productId;
		this.title = title;
		this.description = description;
		this.price = price;
		this.priceAmountMicros = priceAmountMicros;
		this.priceCurrencyCode = priceCurrencyCode;
	}
}

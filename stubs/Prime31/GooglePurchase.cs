// Stand-in for Prime31's GooglePurchase and GoogleSkuInfo: plain records of a purchase and of a product.
public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId { get; private set; }
	public GooglePurchaseState purchaseState { get; private set; }
	public string purchaseToken { get; private set; }
	public long purchaseTime { get; private set; }
	public string signature { get; private set; }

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
	public string productId { get; private set; }
	public string title { get; private set; }
	public string description { get; private set; }
	public string price { get; private set; }
	public string priceAmountMicros { get; private set; }
	public string priceCurrencyCode { get; private set; }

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

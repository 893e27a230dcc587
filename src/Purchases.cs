// One store product as IAPManager reads it from the inventory: price, texts and purchase state.
public class Purchases
{
	public int id;
	public float price;
	public string priceLbl;
	public string priceWithCurrencyCode;
	public string titleLbl;
	public string description;
	public string productID;
	public string currencyCode;
	// Not bought until the inventory lists a purchase of this product.
	public GooglePurchase.GooglePurchaseState purchaseState = GooglePurchase.GooglePurchaseState.Canceled;
	public string tokenID;
	public long purchaseTime;
	public string signature;
}

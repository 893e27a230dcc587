/*
 * Wraps Google Play billing for a single unlock product and turns plugin callbacks into
 * parameterless events for callers. InitIAP subscribes to the billing-supported callbacks and
 * starts the plugin. Only a supported result sets allowPurchases and runs an inventory query,
 * which also hooks the purchase and consume callbacks. The inventory reply fills aPurchase with
 * price, title and ownership state, which BuyGame and RestorePurchases read. restoreRequested ties
 * a restore request to the next inventory reply, and Destroy removes every handler that InitIAP
 * and GetIAPInventory add.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPManager
{
	/// <summary>
	/// SKU used by both the inventory query and the restore query.
	/// </summary>
	const string ITEM_FULL_BLAST = "unlockfullgame_fullblast";

	/// <summary>
	/// Payload that BuyGame passes to purchaseProduct.
	/// </summary>
	private const string CONSUMABLE_PAYLOAD = "consume";
	private const string NON_CONSUMABLE_PAYLOAD = "nonconsume";

	/// <summary>
	/// Becomes true only in the billing-supported callback. It returns to false when billing is
	/// unsupported or an inventory query fails.
	/// </summary>
	private bool allowPurchases = false;
	/// <summary>
	/// Stays null until an inventory reply carries at least one SKU. Until then BuyGame does
	/// nothing, even when purchases are allowed.
	/// </summary>
	public Purchases aPurchase;
	
	public event Action EvntPurchaseProductOK;
	public event Action EvntPurchaseProductError;
	public event Action EvntPurchaseProductCancelled;

	public event Action EvntPurchasesNotAllowed;
	public event Action EvntPurchasesNotConfigured;

	public event Action EvntGetInventoryDone;
	
	public event Action EvntPurchaseRestored;
	public event Action<string> EvntPurchaseNotRestored;
	
	public bool AllowPurchases() { return allowPurchases; }
	/// <summary>
	/// Keeps InitIAP from subscribing the billing callbacks a second time.
	/// </summary>
	private bool initWasCalled = false;
	/// <summary>
	/// Set by RestorePurchases and cleared by whichever inventory reply arrives next.
	/// </summary>
	private bool restoreRequested = false;

	public bool PurchasesInitiated() { return initWasCalled; }

	//----INIT-----
	public void InitIAP()
	{
		// Returns before anything is subscribed, so initWasCalled stays false and a later call can
		// retry.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{	//check internet reachability!!!
			allowPurchases = false;
			return;
		}

		if (initWasCalled == false)
		{
			GoogleIABManager.billingSupportedEvent			+= CallbackAndroidBillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent		+= CallbackAndroidBillingNotSupportedEvent;
			
			
			string base64EncodedPublicKey = "your public key from the Android developer portal here";

			base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			
			// The outcome reaches the two handlers subscribed above rather than being returned
			// here.
			GoogleIAB.init( base64EncodedPublicKey );

			initWasCalled = true;
		}

	}

	//----INVENTORY----
	private void GetIAPInventory()
	{
		// Purchase and consume handlers are attached only here, after billing support is
		// confirmed. Callers that skip InitIAP never receive purchase results.
		if( allowPurchases == true )
		{
			GoogleIABManager.queryInventorySucceededEvent	+= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent		+= queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent			+= PurchaseComplete;
			GoogleIABManager.purchaseFailedEvent			+= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent  += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent  	+= consumePurchaseFailedEvent;
			
			
			string[] skus = {
				ITEM_FULL_BLAST
			};
				
			// The reply goes to queryInventorySucceededEvent or queryInventoryFailedEvent.
			GoogleIAB.queryInventory( skus );
		}
	}
	
	
	//----INIT CALLBACKS-----
	void CallbackAndroidBillingSupportedEvent()
	{
		// Must be set before GetIAPInventory, because that method does nothing while it is false.
		allowPurchases = true;
		GetIAPInventory();
	}
	
	void CallbackAndroidBillingNotSupportedEvent( string error )
	{
		allowPurchases = false;
		if( EvntPurchasesNotConfigured != null )
			EvntPurchasesNotConfigured();
	}
	
	//----UNSUBSCRIBE FUNCTIONS----
	public void Destroy()
	{
		// Remove all event handlers
		GoogleIABManager.queryInventorySucceededEvent	-= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent		-= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent			-= PurchaseComplete;
		GoogleIABManager.purchaseFailedEvent			-= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent  -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent  	-= consumePurchaseFailedEvent;
		GoogleIABManager.billingSupportedEvent			-= CallbackAndroidBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent		-= CallbackAndroidBillingNotSupportedEvent;
		
	}
	
	//----BUY----
	public void BuyGame()
	{
		// Allowed purchases with no inventory data yet fall through both branches and raise no
		// event.
		if( allowPurchases == true && aPurchase != null )
		{
			bool itemsWasAlreadyBought = false;
			
			//we have game bought already since this android version, or the purchase was already dones, but was not yet consumed.
			if( aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
			{
				itemsWasAlreadyBought = true;
			}
			
			if( itemsWasAlreadyBought == true )
			{
				// An item already owned reports success at once, without opening the store flow.
				if( EvntPurchaseProductOK != null )
					EvntPurchaseProductOK();
			}
			else
			{
				//we don't have game, then go to purchase process!
				GoogleIAB.purchaseProduct( aPurchase.productID, CONSUMABLE_PAYLOAD );
			}
		}
		else
			if( allowPurchases == false )
			{
				// Raised only when purchases are off, not when aPurchase is missing.
				if (EvntPurchasesNotAllowed != null) EvntPurchasesNotAllowed();
			}
	}
	
	//----REST----
	public void RestorePurchases()
	{
		if( allowPurchases == true )
		{
			// The flag makes the next inventory reply report restored or not restored.
			restoreRequested = true;
			// allowPurchases is true only after GetIAPInventory has subscribed the inventory
			// handlers, so this reply has a listener.
			GoogleIAB.queryInventory( new string[] { ITEM_FULL_BLAST } );
		}
		else if( EvntPurchaseNotRestored != null ) EvntPurchaseNotRestored( string.Empty );
	}
	
	//-------------------IAP INVENTORY RESPONSES--------------------------
	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		// With zero SKUs the earlier aPurchase is kept, which may still be null.
		if( skus.Count > 0 )
		{
			aPurchase = new Purchases();
		}
		
		// Each SKU overwrites the same object, so with several SKUs the last one's data remains
		// and id holds its index.
		int hh = 0;
		
		while( hh < skus.Count )
		{
			aPurchase.id = hh;
			
			// The store gives the price in millionths, so "1990000" becomes 1.99f. A non-numeric
			// string makes long.Parse throw.
			long result = long.Parse( skus[hh].priceAmountMicros );
			
			aPurchase.price = result / 1000000.0f;
			aPurchase.priceLbl = skus[hh].price;
			aPurchase.priceWithCurrencyCode = skus[hh].price;
			
			// The title is cut at the first "(", so "Full Game (Blast)" becomes "Full Game " with
			// its trailing space.
			if( skus[hh].title.Contains( "(" ) )
			{
				int startPos = skus[hh].title.IndexOf( "(" );
				aPurchase.titleLbl = skus[hh].title.Substring(0, startPos );
			}
			else
			{
				aPurchase.titleLbl = skus[hh].title;
			}
			
			aPurchase.description = skus[hh].description;
			
			aPurchase.productID = skus[hh].productId;
			aPurchase.currencyCode = skus[hh].priceCurrencyCode;
			
			hh++;
		}
		
		//reset IAP state
		for( int ii = 0; ii < purchases.Count; ii++ )
		{
			// Owned purchases are matched by product id. Those that match copy state, token, time
			// and signature; the rest are ignored.
			if( aPurchase.productID == purchases[ii].productId )
			{
				aPurchase.purchaseState = purchases[ii].purchaseState;
				aPurchase.tokenID = purchases[ii].purchaseToken;
				aPurchase.purchaseTime = purchases[ii].purchaseTime;
				aPurchase.signature = purchases[ii].signature;
			}
		}
		
		// Inventory-done is raised before any restore result.
		if (EvntGetInventoryDone != null) EvntGetInventoryDone();

		if( restoreRequested == true )
		{
			restoreRequested = false;
			// The null check covers a reply with no SKUs before aPurchase was ever created.
			if( aPurchase != null && aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
			{
				if( EvntPurchaseRestored != null ) EvntPurchaseRestored();
			}
			else if( EvntPurchaseNotRestored != null ) EvntPurchaseNotRestored( string.Empty );
		}
	}
	
	private void queryInventoryFailedEvent( string error )
	{
		// After a failed query, BuyGame reports purchases as not allowed.
		allowPurchases = false;

		if( restoreRequested == true )
		{
			restoreRequested = false;
			if( EvntPurchaseNotRestored != null ) EvntPurchaseNotRestored( error );
		}
		// In a restore, this is raised after the not-restored event.
		if (EvntPurchasesNotAllowed != null) EvntPurchasesNotAllowed();
	}
	
	
	//----PURCHASE FINISHED----
	private void PurchaseComplete( GooglePurchase purchase )
	{
		// Success is reported straight away and no consume call is made here.
		if (EvntPurchaseProductOK != null) EvntPurchaseProductOK();
		
	}
	
	
	private void purchaseFailedEvent( string error )
	{
		if (EvntPurchaseProductError != null) EvntPurchaseProductError();
	}
	
	private void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		// Marking the item Canceled makes BuyGame start a new store purchase next time instead of
		// reporting it as owned.
		aPurchase.purchaseState = GooglePurchase.GooglePurchaseState.Canceled;
		
		if (EvntPurchaseProductOK != null) EvntPurchaseProductOK();
		
	}
	
	private void consumePurchaseFailedEvent( string error )
	{
		if (EvntPurchaseProductError != null) EvntPurchaseProductError();
	}
}

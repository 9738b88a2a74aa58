/*
 * Bridges the Soomla store to the game session. Start subscribes to store events and initializes
 * the store with the star-pack assets. A currency balance change adds its amount to the session's
 * credits and saves it. A finished market refresh passes the three localized pack prices to the
 * session. BuyStarsAndroid maps an index to a pack item id, and the other handlers only log.
 */
using System;

using UnityEngine;

using Soomla;
using Soomla.Store;


using System.Collections.Generic;

namespace Soomla.Store
{
	public class AndroidInApp : MonoBehaviour {

		#region Callbacks
		public delegate void TenStarsBuyAction();
		public static event TenStarsBuyAction OnTenStarsBuyAction;

		public delegate void ThirtyStarsBuyAction();
		public static event ThirtyStarsBuyAction OnThirtyStarsBuyAction;

		public delegate void TwoHundredStarsBuyAction();
		public static event TwoHundredStarsBuyAction OnTwoHundredStarsBuyAction;
		#endregion

		private static Dictionary<string, int> hs;	

		void Start ()
		{		

			// subscribe to events
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnMarketPurchase +=onMarketPurchase;
			StoreEvents.OnCurrencyBalanceChanged +=onCurrencyBalanceChanged;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnMarketItemsRefreshStarted +=onMarketItemsRefreshStarted;

			SoomlaStore.Initialize(new AndroidInAppAssets());
		}


		private void BuyStarsAndroid(int idx)
		{		
			// Indexes 0, 1 and 2 buy the 10, 30 and 200 star packs; any other index does nothing,
			// and an exception from the purchase call is only logged.
			switch(idx)
			{
			case 0:
				try
				{			
					StoreInventory.BuyItem("10_stars");
				}
				catch(Exception e)
				{
					Debug.Log("SOOMLA/UNITY" + e.Message);
				} 
				break;
			case 1: 
				try
				{			
					StoreInventory.BuyItem("30_stars");
				}
				catch(Exception e)
				{
					Debug.Log("SOOMLA/UNITY" + e.Message);
				} 
				break;
			case 2:
				try
				{			
					StoreInventory.BuyItem("200_stars");
				}
				catch(Exception e)
				{
					Debug.Log("SOOMLA/UNITY" + e.Message);
				} 
 
				break;
			}
		}

		public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
		{
			Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);
		}

		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
		{
			Debug.Log ("AMOUNT ADDED" + amountAdded );
			// amountAdded is the change, not the new balance, so earlier stars are not credited
			// twice; the session data is saved after each change.
			SessionManagerInterface.singleton.addCredits(amountAdded);
			SessionManagerInterface.singleton.StoreData();
		}

		public void onSoomlaStoreInitialized()
		{
			Debug.Log("STORE INITIALIZED");
		}

		public void onMarketItemsRefreshStarted()
		{
			Debug.Log("REFRESH STARTED");
		}

		public void onMarketItemsRefreshFinished(List<MarketItem> items)
		{
			//do your setups when items are retrieved success from market.
			Debug.Log("REFRESH FINISHED");
			
			// Prices start empty, so a pack missing from the refresh reaches SetupPrices as an
			// empty string.
			string price10Stars = string.Empty;
			string price30Stars = string.Empty;
			string price200Stars = string.Empty;
			foreach (MarketItem mi in items) {
				
				Debug.Log(mi.ProductId + " price: " + mi.MarketPriceAndCurrency);
				// Matches market product ids, not the store item ids used for buying. Unknown ids
				// are ignored, and a repeated id keeps its last price.
				switch(mi.ProductId)
				{
				case "com.quadatra.ds.10_stars":
					price10Stars = mi.MarketPriceAndCurrency;
					break;
					
				case "com.quadatra.ds.30_stars":
					price30Stars = mi.MarketPriceAndCurrency;
					break;
					
				case "com.quadatra.ds.200_stars":
					price200Stars = mi.MarketPriceAndCurrency;
					break;
					
				}
			}
			
			SessionManagerInterface.singleton.SetupPrices(price10Stars, price30Stars, price200Stars);
		}
		
		public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
		{ 
			Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);
		}
	}
	
	
	
}

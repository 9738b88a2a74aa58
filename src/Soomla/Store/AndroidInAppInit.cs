/*
 * Initializes the Soomla store with the star-pack assets. Once the store reports it is ready, this
 * refreshes market item details and passes the three localized pack prices to the game session.
 * Handlers are subscribed in Start and removed in OnDestroy. BuyStarsAndroid maps an index to a
 * pack item id.
 */
using System;

using UnityEngine;

using Soomla;
using Soomla.Store;


using System.Collections.Generic;

namespace Soomla.Store
{
	public class AndroidInAppInit : MonoBehaviour {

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
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnMarketItemsRefreshStarted +=onMarketItemsRefreshStarted;

			// Runs after subscribing, so the initialized handler that starts the price refresh is
			// in place when the store reports ready.
			SoomlaStore.Initialize(new AndroidInAppAssets());
		}

		void OnDestroy ()
		{
			// Removing the handlers from these static events stops them from calling into this
			// component after it is destroyed.
			StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshFinished -= onMarketItemsRefreshFinished;
			StoreEvents.OnMarketItemsRefreshStarted -= onMarketItemsRefreshStarted;
		}


		private void BuyStarsAndroid(int idx)
		{		
			// Indexes 0, 1 and 2 buy the 10, 30 and 200 star packs; other values do nothing, and
			// exceptions from the purchase call are caught and logged.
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


		public void onSoomlaStoreInitialized()
		{
			//after soomla store is initializd, then get all items' metadata from market (Google Play, Amazon, etc...)
			Debug.Log("STORE INITIALIZED");
			SoomlaStore.RefreshMarketItemsDetails();
		}

		public void onMarketItemsRefreshStarted()
		{
			Debug.Log("REFRESH STARTED");
		}

		public void onMarketItemsRefreshFinished(List<MarketItem> items)
		{
			//do your setups when items are retrieved success from market.
			Debug.Log("REFRESH FINISHED");
			
			// Empty defaults mean a pack absent from the refresh reaches SetupPrices as an empty
			// string; a repeated product id keeps its last price.
			string price10Stars = string.Empty;
			string price30Stars = string.Empty;
			string price200Stars = string.Empty;
			foreach (MarketItem mi in items) {
				
				Debug.Log(mi.ProductId + " price: " + mi.MarketPriceAndCurrency);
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
	}


	
}

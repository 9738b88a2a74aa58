using Soomla;
using Soomla.Store;

namespace Soomla.Store
{   
	/// <summary>
	/// This class defines our game's economy, which contains a single virtual currency (stars)
	/// and the star packs that are bought with PurchaseWithMarket.
	/// </summary>
	public class AndroidInAppAssets : IStoreAssets 
	{
		/// <summary>
		/// Must equal the currency item id and each pack's currency id below.
		/// </summary>
		public const string STAR_ITEM_ID    	 = "stars";               // currency item id


		/** Static Final Members **/

		public static VirtualCurrency STARS_CURRENCY = new VirtualCurrency(
			"Stars",                    // name
			"",                         // description
			"stars"                     // item id
			);
		
		
		/// <summary>
		/// Pack item id is what BuyItem takes; the market id is matched in the refresh handlers.
		/// </summary>
		public static VirtualCurrencyPack TEN_STARS_PACK = new VirtualCurrencyPack(
			"10 Stars",                  // name
			"A pack of 10 stars",        // description
			"10_stars",                  // item id used to differentiate data of an item from other items
			10,                          // number of currencies in the pack
			"stars",                    // the currency associated with this pack
			new PurchaseWithMarket(
				"com.quadatra.ds.10_stars",    // market product id
				0.99)
			);
		
		
		public static VirtualCurrencyPack THIRTY_STARS_PACK = new VirtualCurrencyPack(
			"30 Stars",                  // name
			"A pack of 30 stars",        // description
			"30_stars",                  // item id used to differentiate data of an item from other items
			30,                          // number of currencies in the pack
			"stars",                    // the currency associated with this pack
			new PurchaseWithMarket(
				"com.quadatra.ds.30_stars",    // market product id
				1.99)
			);
		
		
		public static VirtualCurrencyPack TWO_HUND_STARS_PACK = new VirtualCurrencyPack(
			"200 Stars",                  // name
			"A pack of 200 stars",        // description
			"200_stars",                  // item id used to differentiate data of an item from other items
			200,                          // number of currencies in the pack
			"stars",                    // the currency associated with this pack
			new PurchaseWithMarket(
				"com.quadatra.ds.200_stars",    // market product id
				9.99)
			);
		
		
		/** IStoreAssets implementation **/
		
		public int GetVersion()
		{
			// Store asset version; changing the economy may require raising it.
			return 0;
		}
		
		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[]{STARS_CURRENCY};
		}
		
		public VirtualGood[] GetGoods()
		{
			// Only currency packs are sold, so goods and categories are empty.
			return new VirtualGood[0];
		}
		
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[] { TEN_STARS_PACK, 
				THIRTY_STARS_PACK, 
				TWO_HUND_STARS_PACK };
		}
		
		public VirtualCategory[] GetCategories()
		{
			return new VirtualCategory[0];
		}
		
	}
}

// Stand-in for the Soomla store plugin: the game's economy is kept, and every purchase goes unpaid (cancelled) unless a test's own call pays it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name, Description, ItemId;
        protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class PurchaseWithMarket
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
    }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
            // The price text is always a dollar sign and two invariant decimals of the declared
            // price, while Soomla fills this field from the market's own price string, in the
            // store's local currency.
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseWithMarket PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds = new List<string>();
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action OnMarketItemsRefreshStarted = delegate { };
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;
        internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
        /// Set only by a test's own call: the next market purchase is paid.
        internal static bool payNext;

        public static bool Initialized { get { return assets != null; } }

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Debug.Log("[store] initialized with " + storeAssets.GetCurrencyPacks().Length + " packs");
            StoreEvents.OnSoomlaStoreInitialized();
        }

        /// Reports the prices that the game's own assets declare.
        public static void RefreshMarketItemsDetails()
        {
            StoreEvents.OnMarketItemsRefreshStarted();
            StoreEvents.OnMarketItemsRefreshFinished(assets.GetCurrencyPacks().Select(p => p.PurchaseType.MarketItem).ToList());
        }

        /// A new run of the game: no store, no balances, no listeners.
        internal static void Reset()
        {
            assets = null;
            balances.Clear();
            payNext = false;
            StoreEvents.OnSoomlaStoreInitialized = delegate { };
            StoreEvents.OnMarketItemsRefreshStarted = delegate { };
            StoreEvents.OnMarketItemsRefreshFinished = delegate { };
            StoreEvents.OnMarketPurchaseStarted = delegate { };
            StoreEvents.OnMarketPurchase = delegate { };
            StoreEvents.OnMarketPurchaseCancelled = delegate { };
            StoreEvents.OnCurrencyBalanceChanged = delegate { };
        }

        /// A test's own call: the next purchase is paid by the market.
        public static void PayNextPurchaseForTest() { payNext = true; }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            // Only currency packs are searched, so a virtual good's id also throws here, while
            // Soomla's BuyItem also sells goods; an unknown id gives an ArgumentException rather
            // than Soomla's VirtualItemNotFoundException.
            VirtualCurrencyPack pack = SoomlaStore.assets?.GetCurrencyPacks().FirstOrDefault(p => p.ItemId == itemId);
            if (pack == null) throw new ArgumentException("No virtual item with id " + itemId);
            StoreEvents.OnMarketPurchaseStarted(pack);
            if (!SoomlaStore.payNext)
            {
                Debug.Log("[store] purchase of " + itemId + " not paid: cancelled");
                StoreEvents.OnMarketPurchaseCancelled(pack);
                return;
            }
            SoomlaStore.payNext = false;
            // The payload is empty and the extra map has no entries, while Soomla passes the
            // purchase's payload and the details the market returns.
            StoreEvents.OnMarketPurchase(pack, "", new Dictionary<string, string>());
            SoomlaStore.balances.TryGetValue(pack.CurrencyItemId, out int balance);
            balance += pack.CurrencyAmount;
            SoomlaStore.balances[pack.CurrencyItemId] = balance;
            VirtualCurrency currency = SoomlaStore.assets.GetCurrencies().First(c => c.ItemId == pack.CurrencyItemId);
            StoreEvents.OnCurrencyBalanceChanged(currency, balance, pack.CurrencyAmount);
        }

        public static int GetItemBalance(string itemId)
        {
            SoomlaStore.balances.TryGetValue(itemId, out int balance);
            return balance;
        }
    }
}

namespace Soomla.Store.Example
{
    /// The plugin's sample store window: here it only says that it opened.
    public static class ExampleWindow
    {
        public static void OpenWindow() { Debug.Log("[store] example window"); }
    }
}

namespace Soomla
{
    /// The plugin's root namespace, which the game's files import.
    static class SoomlaNamespace { }
}

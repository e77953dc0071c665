// Stand-in for the Soomla store plugin (namespace Soomla.Store): a billing service that answers unpaid.
// Balances are 0 unless a test gives one with StoreInventory.GiveItem; purchases never complete
// (each BuyItem raises OnMarketPurchaseCancelled); restoring restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {

	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem {
		public string Name;
		public string Description;
		public string ID;
		public string ItemId { get { return ID; } }

		protected VirtualItem(string name, string description, string itemId) {
			Name = name;
			Description = description;
			ID = itemId;
		}
	}

	public abstract class PurchaseType { }

	public class MarketItem {
		public enum Consumable { NONCONSUMABLE, CONSUMABLE, SUBSCRIPTION }
		public string ProductId;
		public Consumable consumable;
		public double Price;

		public MarketItem(string productId, Consumable consumable, double price) {
			ProductId = productId;
			this.consumable = consumable;
			Price = price;
		}
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(MarketItem marketItem) {
			MarketItem = marketItem;
		}

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, MarketItem.Consumable.CONSUMABLE, price);
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId) {
			PurchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}
	}

	public class VirtualCategory {
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) {
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}

	public static class StoreEvents {
		public static event Action OnSoomlaStoreInitialized;
		// Never raised: no purchase completes.
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event Action OnRestoreTransactionsStarted;
		public static event Action<bool> OnRestoreTransactionsFinished;

		internal static void Initialized() { if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized(); }
		internal static void PurchaseCancelled(PurchasableVirtualItem item) { if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(item); }
		internal static void RestoreStarted() { if (OnRestoreTransactionsStarted != null) OnRestoreTransactionsStarted(); }
		internal static void RestoreFinished(bool success) { if (OnRestoreTransactionsFinished != null) OnRestoreTransactionsFinished(success); }
	}

	public static class SoomlaStore {
		internal static Dictionary<string, PurchasableVirtualItem> items = new Dictionary<string, PurchasableVirtualItem>();
		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets) {
			foreach (VirtualGood g in storeAssets.GetGoods()) items[g.ItemId] = g;
			foreach (VirtualCurrencyPack p in storeAssets.GetCurrencyPacks()) items[p.ItemId] = p;
			Initialized = true;
			Engine.Log("store: initialized");
			StoreEvents.Initialized();
			return true;
		}

		/// <summary>Nothing was ever bought, so nothing comes back.</summary>
		public static void RestoreTransactions() {
			Engine.Log("store: restore transactions (nothing to restore)");
			StoreEvents.RestoreStarted();
			StoreEvents.RestoreFinished(true);
		}
	}

	public static class StoreInventory {
		static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId) {
			int b;
			// An unknown item id gives 0 here, where Soomla's StoreInventory throws
			// VirtualItemNotFoundException.
			return balances.TryGetValue(itemId, out b) ? b : 0;
		}

		/// <summary>The market purchase flow is never completed here: the user cancels.</summary>
		public static void BuyItem(string itemId) {
			Engine.Log("store: buy " + itemId + " cancelled");
			PurchasableVirtualItem item;
			// An id that is not among the initialized goods and packs raises the cancel event with
			// a null item; Soomla throws VirtualItemNotFoundException instead.
			SoomlaStore.items.TryGetValue(itemId, out item);
			StoreEvents.PurchaseCancelled(item);
		}

		/// <summary>Test hook (also the plugin's own call): adds to an item's balance.</summary>
		public static void GiveItem(string itemId, int amount) {
			// Only the given id's own count rises: giving a VirtualCurrencyPack does not add its
			// CurrencyAmount to the currency, and a LifetimeVG is not capped at 1, both of which
			// Soomla does.
			balances[itemId] = GetItemBalance(itemId) + amount;
		}

		public static void TakeItem(string itemId, int amount) {
			balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount);
		}
	}
}

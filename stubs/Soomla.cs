// Stand-in for the Soomla store SDK (Soomla, Soomla.Store, Soomla.Store.Example), written for this
// project. The billing service behind it answers unpaid: BuyItem gives no balance, and only a test's
// own call to StoreInventory.GiveForTest sets one. The market gives no localized price.
using System;
using System.Collections.Generic;

namespace Soomla
{
	public static class SoomlaUtils
	{
		public static void LogError(string tag, string message) { UnityEngine.Debug.LogError(tag + ": " + message); }
	}

	public abstract class SoomlaEntity<T>
	{
		protected SoomlaEntity(string name, string description, string id)
		{
			Name = name;
			Description = description;
			ID = id;
		}
		public string Name { get; private set; }
		public string Description { get; private set; }
		internal string ID { get; private set; }
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public class MarketItem
	{
		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
		public string ProductId { get; private set; }
		public double Price { get; private set; }
		public string MarketPriceAndCurrency { get; internal set; }
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
		public MarketItem MarketItem { get; private set; }
	}

	public abstract class VirtualItem : SoomlaEntity<VirtualItem>
	{
		protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }
		public string ItemId { get { return ID; } }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
		public PurchaseType PurchaseType { get; private set; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory { }
	public class VirtualCurrency { }
	public class VirtualCurrencyPack { }

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
	}

	public static class StoreInfo
	{
		public static List<VirtualGood> Goods { get; } = new List<VirtualGood>();
	}

	public static class StoreInventory
	{
		internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

		// The purchase goes to the billing service, which answers unpaid: nothing is given.
		public static void BuyItem(string itemId)
		{
			if(!StoreInfo.Goods.Exists(g => g.ItemId == itemId)) throw new InvalidOperationException("No virtual item with id " + itemId);
			UnityEngine.Debug.Log("Billing: the purchase of " + itemId + " was not paid.");
		}

		public static int GetItemBalance(string itemId)
		{
			return balances.TryGetValue(itemId, out int balance) ? balance : 0;
		}

		/// <summary>Only a test calls this: it stands for a purchase that was paid.</summary>
		public static void GiveForTest(string itemId, int balance) { balances[itemId] = balance; }
	}

	public static class SoomlaStore
	{
		internal static bool billingInBackground;

		static SoomlaStore()
		{
			UnityEngine.EngineHost.reset += () =>
			{
				StoreInventory.balances.Clear();
				StoreInfo.Goods.Clear();
				billingInBackground = false;
				StoreEvents.OnSoomlaStoreInitialized = delegate { };
				StoreEvents.OnUnexpectedStoreError = delegate { };
			};
		}

		/// <summary>
		/// Only the goods are read from the assets: GetVersion, the categories, the currencies and
		/// the packs are never asked for, and the initialized event is raised at once.
		/// </summary>
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Goods.Clear();
			StoreInfo.Goods.AddRange(storeAssets.GetGoods());
			StoreEvents.OnSoomlaStoreInitialized();
		}

		/// <summary>
		/// Only a flag is set; no billing service is started or stopped.
		/// </summary>
		public static void StartIabServiceInBg() { billingInBackground = true; }
		public static void StopIabServiceInBg() { billingInBackground = false; }

		// The billing service has no purchases on record, so nothing is restored.
		public static void RefreshInventory() { }
		public static void RestoreTransactions() { UnityEngine.Debug.Log("Billing: no purchases to restore."); }
	}
}

namespace Soomla.Store.Example
{
	// The SDK's example store window (an editor window in the real SDK).
	public class ExampleWindow
	{
		public static ExampleWindow Current { get; private set; }

		static ExampleWindow() { UnityEngine.EngineHost.reset += () => Current = null; }

		public static ExampleWindow OpenWindow()
		{
			if(Current == null) Current = new ExampleWindow();
			UnityEngine.Debug.Log("Soomla example store window open");
			return Current;
		}
	}
}

// Stand-in for the Prime31 Google Play billing plugin (GoogleIAB, GoogleIABManager). No store is
// reached and nothing is bought: billing reports itself supported, a purchase fails and the
// inventory holds no purchases. Only a test's own call (RecordOwned) can make a product owned.
// Every answer arrives as an event on a later frame, as the plugin's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleSkuInfo { }

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }
		public string productId { get; set; }
		public GooglePurchaseState purchaseState { get; set; }
	}

	public class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void Inventory(List<GooglePurchase> p) { queryInventorySucceededEvent?.Invoke(p, new List<GoogleSkuInfo>()); }
		internal static void Purchased(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
	}

	public class GoogleIAB
	{
		internal static readonly List<string> owned = new List<string>();

		// Test hook: the store account owns this product from now on.
		internal static void RecordOwned(string productId) { owned.Add(productId); }

		static GooglePurchase Purchase(string id)
		{
			return new GooglePurchase { productId = id, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		}

		public static void init(string publicKey)
		{
			Engine.Print("billing: init");
			Engine.Later(GoogleIABManager.BillingSupported);
		}

		public static void enableLogging(bool shouldEnable) { }

		public static void purchaseProduct(string sku)
		{
			bool ok = owned.Contains(sku);
			Engine.Print("billing: purchase " + sku + (ok ? " succeeded" : " failed (not paid)"));
			Engine.Later(() =>
			{
				if (ok) { GoogleIABManager.Purchased(Purchase(sku)); }
				else { GoogleIABManager.PurchaseFailed("purchase not completed", 6); }
			});
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> list = new List<GooglePurchase>();
			foreach (string id in skus) { if (owned.Contains(id)) { list.Add(Purchase(id)); } }
			Engine.Print("billing: inventory lists " + list.Count + " purchase(s)");
			Engine.Later(() => GoogleIABManager.Inventory(list));
		}
	}
}

// Stand-in for the OpenIAB plug-in (OnePF, in-app billing). Billing answers unpaid: init reports billing
// supported, queryInventory gives the products owned (none, unless a test approved a purchase that was not
// consumed since), and purchaseProduct raises purchaseFailedEvent. Only a test's own call of
// ApproveNextPurchaseForTest() makes the next purchase succeed. Every answer comes as an OpenIABEventManager
// event during the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public class OpenIAB
    {
        /// <summary>The store's "error" response code, given with a purchase that was not paid.</summary>
        public const int BILLING_RESPONSE_RESULT_ERROR = 6;

        private static readonly List<Purchase> owned = new List<Purchase>();
        private static int approvedPurchases;

        public static void init(Options initOptions)
        {
            EngineHost.Post(OpenIABEventManager.RaiseBillingSupported);
        }

        public static void queryInventory()
        {
            Inventory inventory = new Inventory(owned);
            EngineHost.Post(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (approvedPurchases > 0)
            {
                approvedPurchases--;
                Purchase purchase = Purchase.CreateFromSku(sku, developerPayload);
                owned.Add(purchase);
                EngineHost.Post(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
                return;
            }
            EngineHost.Post(() => OpenIABEventManager.RaisePurchaseFailed(BILLING_RESPONSE_RESULT_ERROR, "Purchase of " + sku + " not paid: no store is reachable"));
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (purchase != null && owned.Remove(purchase))
            {
                EngineHost.Post(() => OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase));
                return;
            }
            EngineHost.Post(() => OpenIABEventManager.RaiseConsumePurchaseFailed("Item not owned"));
        }

        /// <summary>Test hook (not part of the plug-in): the next purchaseProduct succeeds as if paid.</summary>
        public static void ApproveNextPurchaseForTest()
        {
            approvedPurchases++;
        }
    }
}

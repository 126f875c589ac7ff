/*
 * Connects the OpenIAB billing plugin to a Unity component. OnEnable subscribes eight callbacks
 * and OnDisable removes them, while Start initialises billing with a Google Play key. The flow is
 * driven by events: billing support triggers an inventory query, the inventory result consumes any
 * owned gold or silver pack, and a successful purchase is consumed straight away. Failures and
 * consumption results are only logged.
 */
using UnityEngine;
using OnePF;

/// <summary>
/// This is a sample for OpenIAB plugin usage:
/// 
/// 1. Check if billing is available
/// 2. Query inventory: get currently owned products
/// 3. Consume purchases 
/// 
/// </summary>
public class OpenIABTest : MonoBehaviour
{
    // IMPORTANT: At first you should add these ids into the store console
    public const string GOLD_PACK_1 = "goldpack1";
    public const string GOLD_PACK_2 = "goldpack2";
    public const string GOLD_PACK_3 = "goldpack3";
    public const string GOLD_PACK_4 = "goldpack4";
    public const string GOLD_PACK_5 = "goldpack5";
    public const string GOLD_PACK_6 = "goldpack6";
	
	public const string SILVER_PACK_1 = "silverpack1";
	public const string SILVER_PACK_2 = "silverpack2";
	public const string SILVER_PACK_3 = "silverpack3";
	public const string SILVER_PACK_4 = "silverpack4";
	public const string SILVER_PACK_5 = "silverpack5";
	public const string SILVER_PACK_6 = "silverpack6";

    private const string STORE_CUSTOM = "store";
    private const string SKU = "sku";

    // Subscribe for events
    private void OnEnable()
    {
        // Subscribing in OnEnable pairs with OnDisable, so callbacks reach this component only
        // while it is enabled.
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    // Unsubscribe
    private void OnDisable()
    {
        // Each -= must mirror a += above. A handler left on these static events would keep a
        // reference to the disabled component and keep firing for it.
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    private void Start() {
        // The answer to init comes back asynchronously through billingSupportedEvent or
        // billingNotSupportedEvent. storeKeys maps the Google store to the public key used to
        // verify its purchases. INSTALLER_THEN_BEST_FIT tries the store that installed the app
        // before the others.
        OpenIAB.init(new Options()
        {
            verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN,
			
            storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
			
			storeKeys = {
				{OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY"}
			}
        });
    }

    //callbacks
    private void billingSupportedEvent()
    {
        // Inventory is queried only after billing is confirmed. The answer arrives in
        // queryInventorySucceededEvent or queryInventoryFailedEvent.
        OpenIAB.queryInventory();
        Debug.Log("billingSupportedEvent");
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(Inventory inventory)
    {
        // Each of the twelve pack SKUs is checked. GetPurchase gives null when the SKU is not
        // owned, and any owned pack is consumed so that it can be bought again.
        Purchase p1 = inventory.GetPurchase(GOLD_PACK_1);
        if (p1 != null)
            OpenIAB.consumeProduct(p1);
        Purchase p2 = inventory.GetPurchase(GOLD_PACK_2);
        if (p2 != null)
            OpenIAB.consumeProduct(p2);
        Purchase p3 = inventory.GetPurchase(GOLD_PACK_3);
        if (p3 != null)
            OpenIAB.consumeProduct(p3);
        Purchase p4 = inventory.GetPurchase(GOLD_PACK_4);
        if (p4 != null)
            OpenIAB.consumeProduct(p4);
        Purchase p5 = inventory.GetPurchase(GOLD_PACK_5);
        if (p5 != null)
            OpenIAB.consumeProduct(p5);
        Purchase p6 = inventory.GetPurchase(GOLD_PACK_6);
        if (p6 != null)
            OpenIAB.consumeProduct(p6);
		
		// The silver packs follow the same check-and-consume pattern as the gold packs above.
		Purchase sp1 = inventory.GetPurchase(SILVER_PACK_1);
		if(sp1 != null)
			OpenIAB.consumeProduct(sp1);
		Purchase sp2 = inventory.GetPurchase(SILVER_PACK_2);
		if(sp2 != null)
			OpenIAB.consumeProduct(sp2);
		
		Purchase sp3 = inventory.GetPurchase(SILVER_PACK_3);
		if(sp3 != null)
			OpenIAB.consumeProduct(sp3);
		
		Purchase sp4 = inventory.GetPurchase(SILVER_PACK_4);
		if(sp4 != null)
			OpenIAB.consumeProduct(sp4);
		
		Purchase sp5 = inventory.GetPurchase(SILVER_PACK_5);
		if(sp5 != null)
			OpenIAB.consumeProduct(sp5);
		
		Purchase sp6 = inventory.GetPurchase(SILVER_PACK_6);
		if(sp6 != null)
			OpenIAB.consumeProduct(sp6);

        // Logging comes after the consume calls, whose results arrive later through the
        // consumePurchase events.
        Debug.Log("queryInventorySucceededEvent: " + inventory);
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    private void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        // The outcome of consuming is reported to consumePurchaseSucceededEvent or
        // consumePurchaseFailedEvent.
        OpenIAB.consumeProduct(purchase);
    }

    private void purchaseFailedEvent(int code, string error)
    {
        // The numeric code is not used; only the error text is logged.
        Debug.Log("purchaseFailedEvent: " + error);
    }

    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }
}

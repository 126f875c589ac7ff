/*
 * Sends shop, equipment, enhancement, combo-pack and ad-reward requests to a SignalR hub, and
 * relays the server's replies to the rest of the game. Most request methods build a
 * string-to-string dictionary with numeric-string keys, serialize it to JSON, encrypt it with
 * GameManager.Instance.dataEncryption and pass the result as the single call argument. Replies
 * arrive through the handlers registered in the constructor. Most handlers take the first argument
 * as a string and raise a matching ActionType on EventManager.Instance. The combo-pack info and
 * enhancing-item handlers first parse the reply and store results in
 * GameManager.Instance.signalR.dataCache.
 */
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

/// <summary>
/// Each public request method only sends its call. Results come back later through the matching
/// handler registered in the constructor, not as a return value.
/// </summary>
public class ShopHub : Hub
{
    /// <summary>
    /// The strings passed to On must match the method names the server invokes. A reply whose name
    /// is not listed here reaches none of these handlers. SelectClass and ResetWeapon have no
    /// handler registered in this class.
    /// </summary>
    public ShopHub(string name)
        : base(name)
    {
        On("PurchaseIAPCallback", PurchaseIAPCallback);
        On("BuyWeaponCallback", BuyWeaponCallback);
        On("BuyGrenadeCallback", BuyGrenadeCallback);
        On("EquipPrimaryCallback", EquipPrimaryCallback);
        On("EquipSecondaryCallback", EquipSecondaryCallback);
        On("EquipGrenadeCallback", EquipGrenadeCallback);
        On("UpdateEnhancingItemCallback", UpdateEnhancingItemCallback);
        On("EnhanceItemCallback", EnhanceItemCallback);
        On("FinishEnhanceItemCallback", FinishEnhanceItemCallback);
        On("ViewAdsGetGoldCallback", ViewAdsGetGoldCallback);
        On("ViewAdsGetSilverCallback", ViewAdsGetSilverCallback);
        On("ViewAdsGetGrenadeCallback", ViewAdsGetGrenadeCallback);
        On("ViewAdsDoubleRewardCallback", ViewAdsDoubleRewardCallback);
        On("GetComboPackInfoCallback", GetComboPackInfoCallback);
        On("BuyComboPackCallback", BuyComboPackCallback);
    }

    public void PurchaseIAP(string iapData, MobileOS osType)
    {
        // Enum values are cast to int before ToString, so the payload carries the numeric value,
        // not the enum name. For example, an OS value of 1 is sent as "1".
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("1", ((int)osType).ToString());
        dictionary.Add("60", iapData);
        var value = JsonConvert.SerializeObject(dictionary);
        Call("PurchaseIAP", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void ViewAdsGetGold()
    {
        // The three ad-reward calls pass whatever AdsController.GetVideoRewardData returns,
        // without the dictionary, JSON or encryption steps used by the other requests.
        Call("ViewAdsGetGold", new object[] { AdsController.GetVideoRewardData() });
    }

    public void ViewAdsGetSilver()
    {
        Call("ViewAdsGetSilver", new object[] { AdsController.GetVideoRewardData() });
    }

    public void ViewAdsGetGrenade()
    {
        Call("ViewAdsGetGrenade", new object[] { AdsController.GetVideoRewardData() });
    }

    public void ViewAdsGetDoubleReward(int exp, int silver)
    {
        // The call is skipped when both amounts are zero or negative. For example, exp 0 and
        // silver 0 sends nothing, while exp 0 and silver 50 sends the request.
        if (exp > 0 || silver > 0)
        {
            // The current time in seconds goes into the payload together with the reward type
            // currently held in AdsController.viewAdsRewardType.
            var currentTimeInSecond = TimeUtils.GetCurrentTimeInSecond();
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("13", currentTimeInSecond.ToString());
            dictionary.Add("71", ((int)AdsController.viewAdsRewardType).ToString());
            dictionary.Add("72", exp.ToString());
            dictionary.Add("14", silver.ToString());
            var value = JsonConvert.SerializeObject(dictionary);
            var value2 = GameManager.Instance.dataEncryption.Encrypt(value);
            Call("ViewAdsGetDoubleReward", new object[] { value2 });
        }
    }

    public void BuyWeapon(int weaponID, WeaponCategory categoryID, int buyUsingCoin, SoldierClass selectedClass, int needCheckLevel = 1)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("41", ((int)categoryID).ToString());
        dictionary.Add("40", weaponID.ToString());
        dictionary.Add("45", buyUsingCoin.ToString());
        dictionary.Add("44", ((int)selectedClass).ToString());
        // needCheckLevel defaults to 1 and is sent as its string form, like every other value in
        // the dictionary.
        dictionary.Add("75", needCheckLevel.ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("BuyWeapon", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
        // The achievement refresh flag is set here, where the request is sent. It does not depend
        // on what BuyWeaponCallback later reports.
        DataCache.isNeedRefreshAchievement = true;
    }

    public void BuyGrenade(GrenadeType grenadeType, int buyUsingCoin)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("42", ((int)grenadeType).ToString());
        dictionary.Add("45", buyUsingCoin.ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("BuyGrenade", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void SelectClass(SoldierClass selectedClass)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("44", ((int)selectedClass).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("SelectClass", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void EquipPrimary(int weaponID, SoldierClass selectedClass)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("40", weaponID.ToString());
        dictionary.Add("44", ((int)selectedClass).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("EquipPrimary", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void EquipSecondary(int weaponID, SoldierClass selectedClass)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("40", weaponID.ToString());
        dictionary.Add("44", ((int)selectedClass).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("EquipSecondary", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void EquipGrenade(GrenadeType grenadeType)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("42", ((int)grenadeType).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("EquipGrenade", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void ResetWeapon()
    {
        // This request takes no arguments. No handler for a ResetWeapon reply is registered in
        // this class.
        Call("ResetWeapon", new object[0]);
    }

    public void GetComboPackInfo(int packId)
    {
        // The pack id is sent as a raw int, unlike BuyComboPack, which wraps the same id in an
        // encrypted JSON dictionary.
        Call("GetComboPackInfo", new object[]
        {
            packId
        });
    }

    public void BuyComboPack(int packId)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("96", packId.ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("BuyComboPack", new object[]
        {
            GameManager.Instance.dataEncryption.Encrypt(value)
        });
    }

    public void UpdateEnhancingItem()
    {
        // Asks the server for the current enhancement state. The reply is stored and applied in
        // UpdateEnhancingItemCallback.
        Call("UpdateEnhancingItem", new object[0]);
    }

    public void EnhanceItem(int weaponID, WeaponCategory weaponCategory, EnhanceType enhanceType)
    {
        // The payload is built the same way in EnhanceItem and FinishEnhanceItem. The two requests
        // differ only in the hub method name.
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("40", weaponID.ToString());
        dictionary.Add("41", ((int)weaponCategory).ToString());
        dictionary.Add("52", ((int)enhanceType).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("EnhanceItem", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void FinishEnhanceItem(int weaponID, WeaponCategory weaponCategory, EnhanceType enhanceType)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary.Add("40", weaponID.ToString());
        dictionary.Add("41", ((int)weaponCategory).ToString());
        dictionary.Add("52", ((int)enhanceType).ToString());
        var value = JsonConvert.SerializeObject(dictionary);
        Call("FinishEnhanceItem", new object[] { GameManager.Instance.dataEncryption.Encrypt(value) });
    }

    public void CheckEnhancement()
    {
        // Only the four named scenes fall through to the check below. Any other scene returns at
        // once, so no refresh is requested there.
        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                break;
            case "Shop":
                break;
            case "Enhancement":
                break;
            case "WaitingRoom":
                break;
            default:
                return;
        }
        if (DataCache.enhancementController.enhancingItemList != null)
        {
            var enhancingItemList = DataCache.enhancementController.enhancingItemList;
            var currentTimeInSecond = TimeUtils.GetCurrentTimeInSecond();
            var flag = false;
            // The loop stops at the first item whose finish time is at or before now. For example,
            // a finish time of 1000 with a current time of 1005 gives -5, which is at most 0, so a
            // refresh is needed.
            for (var i = 0; i < enhancingItemList.Count; i++)
            {
                var finishTimeOfEnhancement = DataCache.enhancementController.GetFinishTimeOfEnhancement(enhancingItemList[i]);
                if (finishTimeOfEnhancement - currentTimeInSecond <= 0)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                // At most one UpdateEnhancingItem call is made per check, however many items have
                // finished.
                UpdateEnhancingItem();
            }
        }
    }

    public void PurchaseIAPCallback(Hub hub, MethodCallMessage msg)
    {
        // The handlers that only relay a reply pass the raw first argument string to EventManager.
        // Parsing it is left to whoever listens for that ActionType.
        var data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.PURCHASE_IAP, data);
    }

    public void BuyWeaponCallback(Hub hub, MethodCallMessage msg)
    {
        var data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.BUY_WEAPON, data);
    }

    public void BuyGrenadeCallback(Hub hub, MethodCallMessage msg)
    {
        var data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.BUY_GRENADE, data);
    }

    public void EquipPrimaryCallback(Hub hub, MethodCallMessage msg)
    {
        var data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.EQUIP_PRIMARY, data);
    }

    public void EquipSecondaryCallback(Hub hub, MethodCallMessage msg)
    {
        var data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.EQUIP_SECONDARY, data);
    }

    public void EquipGrenadeCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.EQUIP_GRENADE, data);
    }

    private void GetComboPackInfoCallback(Hub hub, MethodCallMessage msg)
    {
        string responseString = msg.Arguments[0].ToString();
        var dataResponseSignalR = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
        // The combo pack is stored only when the "0" entry parses to 0 and the reply contains the
        // "96" entry. Otherwise nothing is stored and no event is raised.
        if (dataResponseSignalR != null && int.Parse(dataResponseSignalR["0"]) == 0 && dataResponseSignalR.ContainsKey("96"))
        {
            GameManager.Instance.signalR.dataCache.comboPack = JsonConvert.DeserializeObject<COMBO_PACK>(dataResponseSignalR["96"]);
            // This event carries no data, so listeners read the pack from dataCache.comboPack.
            // That is why the store must happen before the Invoke.
            EventManager.Instance.Invoke(ActionType.GET_COMBO_PACK);
            Debug.Log("GetComboPackInfo :" + dataResponseSignalR["96"]);
        }
    }

    private void BuyComboPackCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        // The raw reply is logged before it is relayed unchanged to BUY_COMBO_PACK listeners.
        Debug.Log("BuyComboPackCallback : " + data);
        EventManager.Instance.Invoke(ActionType.BUY_COMBO_PACK, data);
    }

    public void UpdateEnhancingItemCallback(Hub hub, MethodCallMessage msg)
    {
        string text = msg.Arguments[0].ToString();
        if (text != null)
        {
            // The reply is read as a flat dictionary whose "11" entry holds a nested JSON string
            // that is deserialized separately into ENHANCEMENT.
            var dataResponseSignalR = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
            if ((int)ServiceResponse.convertToCode(dataResponseSignalR["0"]) == 0)
            {
                // InitEnhancement runs after ENHANCEMENT has been replaced, so it works from the
                // newly received state.
                GameManager.Instance.signalR.dataCache.ENHANCEMENT = JsonConvert.DeserializeObject<ENHANCEMENT>(dataResponseSignalR["11"]);
                DataCache.enhancementController.InitEnhancement();
            }
        }
        // UPDATE_ENHANCEMENT is raised with the raw text whether or not the response code was 0.
        // Listeners must check the code themselves before relying on the refreshed cache.
        EventManager.Instance.Invoke(ActionType.UPDATE_ENHANCEMENT, text);
    }

    public void EnhanceItemCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        // The enhance and finish-enhance replies are relayed as raw strings. They do not touch the
        // cached ENHANCEMENT data; only UpdateEnhancingItemCallback replaces it.
        EventManager.Instance.Invoke(ActionType.ENHANCE_ITEM, data);
    }

    public void FinishEnhanceItemCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.FINISH_ENHANCE_ITEM, data);
    }

    public void ViewAdsGetGoldCallback(Hub hub, MethodCallMessage msg)
    {
        // Each ad-reward reply maps to its own ActionType, so listeners can tell the gold, silver,
        // grenade and double-reward outcomes apart.
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.VIEW_ADS_GET_GOLD, data);
    }

    public void ViewAdsGetSilverCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.VIEW_ADS_GET_SILVER, data);
    }

    public void ViewAdsGetGrenadeCallback(Hub hub, MethodCallMessage msg)
    {
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.VIEW_ADS_GET_GRENADE, data);
    }

    public void ViewAdsDoubleRewardCallback(Hub hub, MethodCallMessage msg)
    {
        // The double-reward reply is only expected after ViewAdsGetDoubleReward actually sent a
        // request, which requires a positive exp or silver amount.
        string data = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.VIEW_ADS_DOUBLE_REWARD, data);
    }
}

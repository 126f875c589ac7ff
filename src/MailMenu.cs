/*
 * Runs the mail screen: a fixed set of rows shows the cached mail list, one mail at a time opens
 * in a detail panel, and reward or chest mails are claimed through the chat hub. Requests go out
 * through GameManager's chatHub, and the replies come back as EventManager events to the callbacks
 * registered in Start. The callbacks update the shared data cache, remove the handled mail and
 * redraw the list. selectedMail is the shared state between these steps: OpenMail sets it, and the
 * claim and chest callbacks act on whatever mail is selected when the reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Newtonsoft.Json;

public class MailMenu : MonoBehaviour
{
    /// <summary>
    /// One row per visible mail slot; mails beyond this array's length are not shown.
    /// </summary>
    public MailRow[] mailRowList;

    public Image mailLoading;

    /// <summary>
    /// Set by OpenMail and cleared by CloseMail and DeleteMail; the server callbacks delete this
    /// mail from the cache on success.
    /// </summary>
    [HideInInspector]
    public MAIL selectedMail;

    public Image mailPanel;
    public Text sender;
    public Text subject;
    public Text message;
    public Text time;
    public GameObject chest;
    public GameObject listItem;

    public GameObject btnClaim;
    public GameObject btnDelete;

    public GameObject panelReceive;
    public GameObject panelReceived;
    public Image imgWeaponReceive;
    public Image imgShadowReceive;
    public Image imgWeaponReceived;
    public Image imgShadowReceived;
    public Text txtNameReceive;
    public Text txtNameReceived;
    public Text txtDamage;
    public Text txtFireRate;
    public Text txtRecoil;
    public Text txtAmmo;

    /// <summary>
    /// Parallel to imgItemList: slot i's count text is numberList[i], so both lists need at least
    /// as many entries as imgItemList.
    /// </summary>
    public List<Text> numberList = null;
    public List<Image> imgItemList = null;

    public RewardSpriteList rewardSpriteList;

    /// <summary>
    /// Weapon rank stars for the chest reward; OpenChestCallback lights the first RANK of them.
    /// </summary>
    public GameObject[] starList;

    public SkeletonAnimation skeAnim;

    public Image mailNotificationInnerPanel;
    public Text mailUnreadInnerNumber;

    /// <summary>
    /// True from OpenMail until CloseMail.
    /// </summary>
    private bool isOpen = false;

    /// <summary>
    /// Weapon id and category from the last successful chest opening, read by ShowInShop; they keep
    /// these defaults until a chest is opened.
    /// </summary>
    private int gunchestID = 0;

    private WeaponCategory chestTypeWeapon = WeaponCategory.GUN_COMMANDO;

    /// <summary>
    /// Spinner step of 5 degrees around z per fixed update; at Unity's default 0.02 s fixed step
    /// that is 250 degrees per second.
    /// </summary>
    private Vector3 clockwise = new Vector3(0, 0, 5);

    /// <summary>
    /// Listeners are added before any request goes out, so a GET_MAIL_DATA reply cannot arrive
    /// unhandled. If the cache asks for a reload the list is drawn later by GetMailDataCallback;
    /// otherwise it is drawn at once from the cache.
    /// </summary>
    void Start()
    {
        EventManager.Instance.AddListener(ActionType.GET_MAIL_DATA, GetMailDataCallback, true);
        EventManager.Instance.AddListener(ActionType.READ_MAIL, ReadMailCallback, true);
        EventManager.Instance.AddListener(ActionType.DELETE_MAIL, DeleteMailCallback, true);
        EventManager.Instance.AddListener(ActionType.CLAIM_REWARD_MAIL, ClaimRewardMailCallback, true);
        EventManager.Instance.AddListener(ActionType.OPEN_CHEST_MAIL, OpenChestCallback, true);

        if (DataCache.IsNeedReloadMail())
        {
            GameManager.Instance.signalR.chatHub.GetMailData();
        }
        else
        {
            RefreshMailBaseOnCache();
        }
    }

    /// <summary>
    /// Animates the loading spinner only while it is visible.
    /// </summary>
    void FixedUpdate()
    {
        if (mailLoading.gameObject.activeSelf)
        {
            mailLoading.rectTransform.Rotate(clockwise);
        }
    }

    public bool IsMailOpen()
    {
        return isOpen;
    }

    /// <summary>
    /// Same choice as Start, but also shows the spinner while a server reload is pending and hides
    /// it when the cache is used directly.
    /// </summary>
    public void SetMailLoading()
    {
        if (DataCache.IsNeedReloadMail())
        {
            GameManager.Instance.signalR.chatHub.GetMailData();
            mailLoading.gameObject.SetActive(true);
        }
        else
        {
            RefreshMailBaseOnCache();
            mailLoading.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills rows in list order and counts unread mails only among those that got a row. Rows past
    /// the list's end are cleared, and the scene's mail badge plus the inner panel show the count,
    /// or hide it when it is zero. For example, 12 mails and 10 rows fill rows 0 to 9, count unread
    /// mails among the first 10 only, and clear no rows. A null mailList leaves everything
    /// unchanged.
    /// </summary>
    public void RefreshMailBaseOnCache()
    {
        if (GameManager.Instance.signalR.dataCache.mailList != null)
        {
            int j = 0;
            int unreadCount = 0;
            // i and j start together and both advance once per filled row, so j ends as the number
            // of filled rows.
            for (int i = j; i < GameManager.Instance.signalR.dataCache.mailList.Count; i++)
            {
                if (i < mailRowList.Length)
                {
                    mailRowList[i].SetInfo(GameManager.Instance.signalR.dataCache.mailList[j]);
                    if (GameManager.Instance.signalR.dataCache.mailList[j].is_read == 0)
                    {
                        unreadCount++;
                    }
                    j++;
                }
                else
                {
                    break;
                }
            }

            for (int i = j; i < mailRowList.Length; i++)
            {
                mailRowList[i].SetInfo(null);
            }

            // Looked up by the active scene's name, so the badge belongs to whichever of MainMenu,
            // Lobby or WaitingRoom is loaded.
            Image mailNotificationFrame = GetMailNotificationFrame();
            if (unreadCount > 0)
            {
                mailNotificationFrame.gameObject.SetActive(true);
                Text mailNotificationUnreadNumber = GetMailNotificationUnreadNumber();
                mailNotificationUnreadNumber.text = unreadCount.ToString();

                mailNotificationInnerPanel.gameObject.SetActive(true);
                mailUnreadInnerNumber.text = unreadCount.ToString();
            }
            else
            {
                mailNotificationFrame.gameObject.SetActive(false);
                mailNotificationInnerPanel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the detail panel using the same colour rules as MailRow.SetInfo, with system and admin
    /// senders highlighted and read mails at half alpha. The mail type then picks the controls:
    /// reward mails get a claim button and item list, chest mails get only the chest animation
    /// (opened through OpenChestReward), and all other types get a delete button. A null mail only
    /// clears the selection.
    /// </summary>
    public void OpenMail(MAIL mail)
    {
        selectedMail = mail;
        if (selectedMail != null)
        {
            sender.text = mail.sender;
            subject.text = mail.subject;

            if (mail.sender_type == (int)SenderType.SYSTEM || mail.sender_type == (int)SenderType.ADMIN)
            {
                sender.color = MailRow.systemSenderColor;
                subject.color = MailRow.systemSubjectColor;
            }
            else
            {
                sender.color = MailRow.normalColor;
                subject.color = MailRow.normalColor;
            }

            // Alpha is lowered after the base colour is chosen, so the colour's hue is kept and
            // only its opacity changes.
            if (mail.is_read == 1)
            {
                Color color = sender.color;
                color.a = 0.5f;
                sender.color = color;

                color = subject.color;
                color.a = 0.5f;
                subject.color = color;
            }

            time.text = TimeUtils.ConvertToDateTime(mail.sent_time).ToString();
            message.text = mail.message;
            mailPanel.gameObject.SetActive(true);
            isOpen = true;

            switch ((MailType)mail.mail_type)
            {
                case MailType.REWARD:
                    btnDelete.gameObject.SetActive(false);
                    btnClaim.SetActive(true);
                    listItem.SetActive(true);
                    chest.SetActive(false);
                    OpenRewardMail();
                    break;
                case MailType.CHEST:
                    btnDelete.gameObject.SetActive(false);
                    btnClaim.SetActive(false);
                    listItem.SetActive(false);
                    chest.SetActive(true);
                    OpenChestMail();
                    break;
                default:
                    btnDelete.gameObject.SetActive(true);
                    btnClaim.SetActive(false);
                    listItem.SetActive(false);
                    chest.SetActive(false);
                    break;
            }

        }
    }

    /// <summary>
    /// The mail data is a JSON object of string keys to ints; the value under key "69" is cast to
    /// ChestType to choose a looping idle animation. Missing keys or other chest values leave the
    /// current animation playing.
    /// </summary>
    private void OpenChestMail()
    {
        Dictionary<string, int> chestData = JsonConvert.DeserializeObject<Dictionary<string, int>>(selectedMail.data); ;
        if (chestData.ContainsKey("69"))
        {
            switch ((ChestType)chestData["69"])
            {
                case ChestType.BRONZE:
                    skeAnim.state.SetAnimation(0, "brzone idle", true);
                    break;
                case ChestType.SILVER:
                    skeAnim.state.SetAnimation(0, "silver idle test", true);
                    break;
                case ChestType.GOLD:
                    skeAnim.state.SetAnimation(0, "gold idle", true);
                    break;
            }
        }
    }

    /// <summary>
    /// The mail data is a JSON array of ChestRewardItem. Each item slot i shows reward i, and slots
    /// beyond the reward count have their parent hidden; for example, 2 rewards and 4 slots show
    /// slots 0 and 1 and hide 2 and 3. Currency and grenade types use a fixed sprite lookup, while
    /// EXP_CARD reads the card size from meta and takes a random card sprite. A type not listed
    /// keeps the slot's previous sprite.
    /// </summary>
    private void OpenRewardMail()
    {
        listItem.SetActive(true);
        chest.SetActive(false);
        List<ChestRewardItem> rewardList = JsonConvert.DeserializeObject<List<ChestRewardItem>>(selectedMail.data);
        for (int i = 0; i < imgItemList.Count; i++)
        {
            if (i < rewardList.Count)
            {
                int number = rewardList[i].number;

                imgItemList[i].gameObject.SetActive(true);
                // The parent is re-enabled because an earlier mail with fewer rewards may have
                // hidden it.
                imgItemList[i].transform.parent.gameObject.SetActive(true);
                switch ((RewardType)rewardList[i].type)
                {
                    case RewardType.GOLD:
                        imgItemList[i].sprite = rewardSpriteList.GetRewardSprite(RewardType.GOLD, ExpCard.SMALL, SoldierClass.MEDIC);
                        break;

                    case RewardType.EXPLOSIVE:
                        imgItemList[i].sprite = rewardSpriteList.GetRewardSprite(RewardType.EXPLOSIVE, ExpCard.SMALL, SoldierClass.MEDIC);
                        break;

                    case RewardType.FLASHBANG:
                        imgItemList[i].sprite = rewardSpriteList.GetRewardSprite(RewardType.FLASHBANG, ExpCard.SMALL, SoldierClass.MEDIC);
                        break;

                    case RewardType.SMOKE:
                        imgItemList[i].sprite = rewardSpriteList.GetRewardSprite(RewardType.SMOKE, ExpCard.SMALL, SoldierClass.MEDIC);
                        break;

                    case RewardType.SILVER:
                        imgItemList[i].sprite = rewardSpriteList.GetRewardSprite(RewardType.SILVER, ExpCard.SMALL, SoldierClass.MEDIC);
                        break;

                    case RewardType.EXP_CARD:
                        ExpCard expCard = (ExpCard)rewardList[i].meta;
                        imgItemList[i].sprite = rewardSpriteList.GetRandomEXPCard(expCard);
                        break;
                }
                numberList[i].text = number.ToString();
            }
            else
            {
                imgItemList[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Tells the server and removes the mail from the local cache right away, so the list is
    /// redrawn without waiting for a reply.
    /// </summary>
    public void DeleteMail()
    {
        if (selectedMail != null)
        {
            GameManager.Instance.signalR.chatHub.DeleteMail(selectedMail);
            DataCache.mailController.DeleteMail(selectedMail);

            RefreshMailBaseOnCache();
            selectedMail = null;
            mailPanel.gameObject.SetActive(false);
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    /// <summary>
    /// Also hides the received-weapon panel and turns off the first five stars, so a later chest
    /// opens from a clean state.
    /// </summary>
    public void CloseMail()
    {
        selectedMail = null;
        mailPanel.gameObject.SetActive(false);
        panelReceived.SetActive(false);
        isOpen = false;
        for (int i = 0; i < 5; i++)
        {
            starList[i].SetActive(false);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Only sends the request; the reward display happens in OpenChestCallback when OPEN_CHEST_MAIL
    /// arrives.
    /// </summary>
    public void OpenChestReward()
    {
        if (selectedMail != null)
        {
            GameManager.Instance.signalR.chatHub.OpenChestMail(selectedMail);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Plays the one-shot open animation for the chest type under key "69", then after 1.8 seconds
    /// shows the receive panel and hides the chest. It reads selectedMail when started, so it has
    /// to start before anything clears the selection.
    /// </summary>
    IEnumerator WaitShowRewardChest()
    {
        Dictionary<string, int> chestData = JsonConvert.DeserializeObject<Dictionary<string, int>>(selectedMail.data);
        if (chestData.ContainsKey("69"))
        {
            switch ((ChestType)chestData["69"])
            {
                case ChestType.BRONZE:
                    skeAnim.state.SetAnimation(0, "BRZONE OPEN", false);
                    break;
                case ChestType.SILVER:
                    skeAnim.state.SetAnimation(0, "silver OPEN", false);
                    break;
                case ChestType.GOLD:
                    skeAnim.state.SetAnimation(0, "gold open", false);
                    break;
            }
        }

        yield return new WaitForSeconds(1.8f);
        panelReceive.SetActive(true);
        chest.SetActive(false);
    }

    /// <summary>
    /// Hands the last opened weapon to the shop through static fields and then loads the Shop
    /// scene. The four gun categories open the rifle tab and set the matching soldier class. Pistol
    /// and knife open their own tabs and leave the selected class unchanged.
    /// </summary>
    public void ShowInShop()
    {
        Shop.gunFocusID = gunchestID;
        switch (chestTypeWeapon)
        {
            case WeaponCategory.GUN_COMMANDO:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.COMMANDO;
                break;

            case WeaponCategory.GUN_MEDIC:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.MEDIC;
                break;

            case WeaponCategory.GUN_SNIPER:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.SNIPER;
                break;

            case WeaponCategory.GUN_TANK:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.TANK;
                break;

            case WeaponCategory.PISTOL:
                Shop.startTapShop = ShopMenuTab.PISTOL;
                break;

            case WeaponCategory.KNIFE:
                Shop.startTapShop = ShopMenuTab.KNIFE;
                break;
        }

        Loading.LoadScene("Shop");
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Second step after the chest animation: moves from the receive panel to the received panel.
    /// </summary>
    public void TapHideReceived()
    {
        panelReceive.SetActive(false);
        panelReceived.SetActive(true);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Only sends the request; the result is handled in ClaimRewardMailCallback.
    /// </summary>
    public void ClaimRewardMail()
    {
        if (selectedMail != null)
        {
            GameManager.Instance.signalR.chatHub.ClaimRewardMail(selectedMail);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Returns null for any scene other than the three listed.
    /// </summary>
    public Image GetMailNotificationFrame()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        switch (currentSceneName)
        {
            case "MainMenu":
                return MainMenu.Instance.mailNotificationFrame;
            case "Lobby":
                return RoomMenu.Instance.mailNotificationFrame;
            case "WaitingRoom":
                return WaitingRoomMenu.Instance.mailNotificationFrame;
            default:
                return null;
        }
    }

    public Text GetMailNotificationUnreadNumber()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        switch (currentSceneName)
        {
            case "MainMenu":
                return MainMenu.Instance.mailNotificationUnreadNumber;
            case "Lobby":
                return RoomMenu.Instance.mailNotificationUnreadNumber;
            case "WaitingRoom":
                return WaitingRoomMenu.Instance.mailNotificationUnreadNumber;
            default:
                return null;
        }
    }

    /// <summary>
    /// Hides the spinner and redraws from the cache; the data argument is not read.
    /// </summary>
    public void GetMailDataCallback(string data)
    {
        mailLoading.gameObject.SetActive(false);
        RefreshMailBaseOnCache();
    }

    public void ReadMailCallback(string data)
    {

    }

    public void DeleteMailCallback(string data)
    {

    }

    /// <summary>
    /// The reply is a JSON object of string values. If key "0" converts to code 0, keys "2", "3"
    /// and "4" replace the cached player, soldier and inventory. The claimed mail is then removed,
    /// the list is redrawn, header and main-menu info are updated if those menus exist, and the
    /// panel closes with a success dialog. A nonzero code shows the server error, and a null reply,
    /// bad JSON or a missing key shows the generic error dialog.
    /// </summary>
    public void ClaimRewardMailCallback(string data)
    {
        try
        {
            if (data != null)
            {
                Dictionary<string, string> response = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(response["0"]) == 0)
                {
                    GameManager.Instance.signalR.dataCache.PLAYER = JsonConvert.DeserializeObject<PLAYER>(response["2"]);
                    GameManager.Instance.signalR.dataCache.SOLDIER = JsonConvert.DeserializeObject<SOLDIER>(response["3"]);
                    GameManager.Instance.signalR.dataCache.INVENTORY = JsonConvert.DeserializeObject<INVENTORY>(response["4"]);
                    // Rebuilds the inventory from the INVENTORY object just stored.
                    DataCache.inventoryController.InitInventory();

                    DataCache.mailController.DeleteMail(selectedMail);
                    MessageMenu.Instance.mailMenu.RefreshMailBaseOnCache();
                    if (HeaderMenu.Instance != null)
                    {
                        HeaderMenu.Instance.SetPlayerInfo((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class);
                        HeaderMenu.SetMoney();
                    }

                    if (MainMenu.Instance != null)
                    {
                        MainMenu.Instance.SetSoldierInfo();
                    }

                    mailPanel.gameObject.SetActive(false);
                    MessageMenu.Instance.ShowDialog(MessageMenuLanguageMap.Instance.dataLanguage.receiveMailRewardSuccess, DialogAction.STAY);
                }
                else
                {
                    MessageMenu.Instance.ShowErrorDialog(response);
                }
            }
            else
            {
                MessageMenu.Instance.ShowDialog(MessageMenuLanguageMap.Instance.dataLanguage.receiveMailRewardError, DialogAction.STAY);
            }
        }
        catch (Exception ex)
        {
            MessageMenu.Instance.ShowDialog(MessageMenuLanguageMap.Instance.dataLanguage.receiveMailRewardError, DialogAction.STAY);
            Debug.Log(ex.ToString());
        }
    }

    /// <summary>
    /// On success code under "0", replaces the cached inventory, removes the chest mail, and reads
    /// the weapon category from "41" and the id from "40". Those values drive the sprites, stats
    /// and stars, and are saved for ShowInShop. Any failure shows the exception text in a dialog.
    /// </summary>
    public void OpenChestCallback(string data)
    {
        try
        {
            if (data != null)
            {
                Dictionary<string, string> response = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(response["0"]) == 0)
                {
                    GameManager.Instance.signalR.dataCache.INVENTORY = JsonConvert.DeserializeObject<INVENTORY>(response["4"]);
                    DataCache.inventoryController.InitInventory();

                    DataCache.mailController.DeleteMail(selectedMail);
                    MessageMenu.Instance.mailMenu.RefreshMailBaseOnCache();

                    WeaponCategory category = (WeaponCategory)(int.Parse(response["41"]));
                    int id = int.Parse(response["40"]);
                    chestTypeWeapon = category;
                    gunchestID = id;
                    Sprite spGun = GunSpriteList.Instance.GetWeaponSprite(id, category);
                    // The coroutine runs up to its first wait right away, so the sprites and stats
                    // below are all set before the panel appears 1.8 seconds later.
                    StartCoroutine(WaitShowRewardChest());
                    imgWeaponReceive.sprite = spGun;
                    imgWeaponReceived.sprite = spGun;
                    imgShadowReceive.sprite = spGun;
                    imgShadowReceived.sprite = spGun;

                    // Resizes each image to its new sprite, because weapon sprites differ in size.
                    imgWeaponReceive.SetNativeSize();
                    imgWeaponReceived.SetNativeSize();
                    imgShadowReceive.SetNativeSize();
                    imgShadowReceived.SetNativeSize();

                    WeaponJson weapon = DataLoader.GetWeapon(id, category);
                    // Knives have no fire rate, accuracy or ammo, so those fields are blanked.
                    if (category == WeaponCategory.KNIFE)
                    {
                        txtFireRate.text = string.Empty;
                        txtRecoil.text = string.Empty;
                        txtAmmo.text = string.Empty;
                    }
                    else
                    {
                        txtFireRate.text = Math.Round(weapon.FIRE_RATE, 2).ToString();
                        // Accuracy is shown as a percentage with one decimal, for example 0.8534
                        // becomes "85.3%". Ammo is per clip over the total, for example 30 per
                        // clip and 4 clips gives "30/120".
                        txtRecoil.text = Math.Round(weapon.ACCURACY * 100, 1) + "%";
                        txtAmmo.text = weapon.AMMO_PER_CLIP + "/" + weapon.AMMO_PER_CLIP * weapon.NUMBER_AMMO_CLIP;
                    }
                    txtDamage.text = weapon.DAMAGE.ToString();
                    txtNameReceived.text = weapon.NAME;
                    txtNameReceive.text = weapon.NAME;
                    // Lights stars below the rank, for example rank 3 turns on stars 0 to 2 and
                    // turns off the rest.
                    for (int i = 0; i < starList.Length; i++)
                    {
                        if (i < weapon.RANK)
                        {
                            starList[i].SetActive(true);
                        }
                        else
                        {
                            starList[i].SetActive(false);
                        }
                    }

                }
                else
                {
                    MessageMenu.Instance.ShowErrorDialog(response);
                }
            }
            else
            {
                MessageMenu.Instance.ShowDialog(MessageMenuLanguageMap.Instance.dataLanguage.receiveMailRewardError, DialogAction.STAY);
            }
        }
        catch (Exception ex)
        {
            MessageMenu.Instance.ShowDialog(ex.ToString(), DialogAction.STAY);
            Debug.Log(ex.ToString());
        }
    }
}

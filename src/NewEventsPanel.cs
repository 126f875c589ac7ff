/*
 * Manages a tabbed panel of promotional events. Inspector-set pairs map each GameEventType to a
 * content panel and a tab button, and CheckShowEventPanel asks the event controller and data cache
 * which events apply, toggling each pair through SetEvent. CheckShowOrHidePanel then opens the
 * first visible tab, or hides the whole panel and its entry button when none remain. ShowPanel
 * keeps one panel open with its tab disabled and moves EventIndicator to that tab's position among
 * the visible buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Serializable key/value pairs, here and below, so the inspector can fill panelShowList and
/// buttonShowList; Awake copies both into dictionaries.
/// </summary>
[System.Serializable]
public class GameObjectDictionary{
    public GameEventType key;
    public GameObject value;
}

[System.Serializable]
public class ButtonDictionary {
    public GameEventType key;
    public Button value;
}

public class NewEventsPanel : MonoBehaviour
{
    public GameObject eventButton;
    public List<GameObjectDictionary> panelShowList;
    public List<ButtonDictionary> buttonShowList;
    public EventIndicator eventIndicator;

    Dictionary<GameEventType, GameObject> panelList;
    Dictionary<GameEventType, Button> buttonList;
    GameEventType curEvent;
    FirstTimePurchase firstTimePurchaseController;

    public FirstTimePurchase FirstTimePurchaseController { get { return firstTimePurchaseController; } }

    /// <summary>
    /// Copies the inspector pairs into dictionaries and hides every panel and button; a key listed
    /// twice makes Dictionary.Add throw. SetEvent returns early while the dictionaries are null, so
    /// calls made before Awake do nothing.
    /// </summary>
    void Awake() {
        panelList = new Dictionary<GameEventType, GameObject>();
        buttonList = new Dictionary<GameEventType, Button>();
        for (int i = 0; i < panelShowList.Count; i++) {
            panelList.Add(panelShowList[i].key, panelShowList[i].value);
            panelList[panelShowList[i].key].SetActive(false);
        }
        for (int i = 0; i < buttonShowList.Count; i++) {
            buttonList.Add(buttonShowList[i].key, buttonShowList[i].value);
            buttonList[buttonShowList[i].key].gameObject.SetActive(false);
        }
    }

    public GameObject panelContentEvent;
    public GameObject panelCongratulationEvent;

    public void ShowCongratulationFirstPurchase(bool isShow) {
        panelCongratulationEvent.SetActive(isShow);
        panelContentEvent.SetActive(!isShow);
    }

    /// <summary>
    /// Each time the panel is shown, it starts on the event content rather than the congratulation
    /// view.
    /// </summary>
    void OnEnable() {
        ShowCongratulationFirstPurchase(false);
    }

    void Start()
    {
        CheckShowEventPanel();
    }

    public void BackOnClick() {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables the previous tab first, so only one tab is ever non-interactable. Each panel key
    /// is expected to have a button under the same key; an unknown eventType leaves every panel
    /// hidden.
    /// </summary>
    public void ShowPanel(GameEventType eventType) {
        if (buttonList.ContainsKey(curEvent)) {
            buttonList[curEvent].interactable = true;
        }
        DisableAllPanel();

        if (panelList.ContainsKey(eventType)) {
            panelList[eventType].SetActive(true);
            buttonList[eventType].interactable = false;
            curEvent = eventType;
            eventIndicator.SetActive(GetIndexOfEvent(eventType));
        }
    }

    /// <summary>
    /// Counts active buttons in key enumeration order, up to and including eventType, to get a
    /// zero-based dot index. Keys A, B, C with A hidden and B, C shown put C at 1. Returns -1 when
    /// no button up to that point is active.
    /// </summary>
    int GetIndexOfEvent(GameEventType eventType) {
        int count = -1;
        List<GameEventType> gameEventTypes = buttonList.Keys.ToList<GameEventType>();
        for (int i = 0; i < gameEventTypes.Count; i++) {
            if (buttonList[gameEventTypes[i]].gameObject.activeInHierarchy)
            {
                count++;
            }
            if (gameEventTypes[i] == eventType) {
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// Toggles the tab and its panel together, but only when both dictionaries know the event.
    /// Showing makes the panel active too, which CheckShowOrHidePanel later narrows to one. The dot
    /// count is rebuilt only on show, from buttons active in the hierarchy.
    /// </summary>
    public void SetEvent(GameEventType eventType, bool isShow) {
        if(buttonList == null || panelList == null) {
            return;
        }
        if (buttonList.ContainsKey(eventType) && panelList.ContainsKey(eventType)) {
            buttonList[eventType].gameObject.SetActive(isShow);
            panelList[eventType].SetActive(isShow);

            if (isShow) {
                buttonList[eventType].onClick.AddListener(() =>
                {
                    ShowPanel(eventType);
                });
            }
        }

        if (isShow) {
            int count = 0;
            foreach (KeyValuePair<GameEventType, Button> pair in buttonList) {
                if (pair.Value.gameObject.activeInHierarchy) {
                    count++;
                }
            }
            eventIndicator.SetInfo(count);
        }
    }

    /// <summary>
    /// Hides the first-purchase tab, moves to another event if that tab was open, then hands off to
    /// the controller. firstTimePurchaseController is assigned only by the first-purchase branch of
    /// CheckShowEventPanel.
    /// </summary>
    void ViewInShopRewardFirstTimePurchase(string data) {
        panelList[GameEventType.FIRST_TIME_PURCHASE].SetActive(false);
        buttonList[GameEventType.FIRST_TIME_PURCHASE].gameObject.SetActive(false);
        if (curEvent == GameEventType.FIRST_TIME_PURCHASE) {
            CheckShowOrHidePanel();
        }
        firstTimePurchaseController.ShowInShop();
    }

    /// <summary>
    /// Returns the first visible tab in key order as an int; -1 means none, which assumes no event
    /// type maps to a negative value.
    /// </summary>
    int GetPossiblePanelToShow() {
        List<GameEventType> gameEventTypes = buttonList.Keys.ToList<GameEventType>();
        for (int i = 0; i < gameEventTypes.Count; i++) {
            if (buttonList[gameEventTypes[i]].gameObject.activeInHierarchy) {
                return (int)gameEventTypes[i];
            }
        }
        return -1;
    }

    void DisableAllPanel() {
        for (int i = 0; i < panelList.Values.Count; i++) {
            panelList.Values.ToList()[i].SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing until the event list has arrived. The VIP tab covers both VIP_BONUS and
    /// VIP_SALE data, and the combo tab is hidden when IsHasAnWeaponInCombo returns true for the
    /// cached combo pack.
    /// </summary>
    public void CheckShowEventPanel() {
        if (GameManager.Instance.signalR.dataCache.EVENT_LIST != null) {
            if (DataCache.eventController.IsShowFirstTimePurchase() && GameManager.Instance.signalR.dataCache.firstTimePurchaseRewardData != null) {
                SetEvent(GameEventType.FIRST_TIME_PURCHASE, true);
                firstTimePurchaseController = panelList[GameEventType.FIRST_TIME_PURCHASE].GetComponent<FirstTimePurchase>();
                firstTimePurchaseController.CheckShowPanelButtonClick();
            }
            else {
                SetEvent(GameEventType.FIRST_TIME_PURCHASE, false);
            }
            if (DataCache.eventController.GetEventData(GameEventType.TRY_GUN_FREE) != null) {
                SetEvent(GameEventType.TRY_GUN_FREE, true);
            }
            else {
                SetEvent(GameEventType.TRY_GUN_FREE, false);
            }
            if (DataCache.eventController.GetEventData(GameEventType.VIP_BONUS) != null || DataCache.eventController.GetEventData(GameEventType.VIP_SALE) != null) {
                SetEvent(GameEventType.VIP_BONUS, true);
            }
            else {
                SetEvent(GameEventType.VIP_BONUS, false);
            }
            if (DataCache.eventController.GetEventData(GameEventType.COMBO_PACK) != null) {
                if (DataCache.eventController.IsHasAnWeaponInCombo(GameManager.Instance.signalR.dataCache.comboPack)) {
                    SetEvent(GameEventType.COMBO_PACK, false);
                }
                else {
                    SetEvent(GameEventType.COMBO_PACK, true);
                }
            }
            else
            {
                SetEvent(GameEventType.COMBO_PACK, false);
            }
            CheckShowOrHidePanel();
        }
    }

    /// <summary>
    /// With no event left to show, both the panel and the button that opens it are hidden; events
    /// that came later show the button again.
    /// </summary>
    public void CheckShowOrHidePanel() {
        int showIndex = GetPossiblePanelToShow();
        if (showIndex < 0) {
            eventButton.SetActive(false);
            gameObject.SetActive(false);
        }
        else {
            eventButton.SetActive(true);
            ShowPanel((GameEventType)showIndex);
        }
    }
}

/*
 * Shows the online-time gift ladder and handles claiming a gift. Start fills one row per
 * configured gift, hides any extra rows, and registers the claim callback. ManualUpdate recolors
 * each row from the cached gift index and online time. The claim callback parses the server reply,
 * adds the rewards to the cached player, plays a floating reward effect, and continues online-time
 * counting from the reward data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class OnlineTimeGiftMenu : BaseGiftMenu
{
    public Text coinTxt;
    public Text dollarTxt;
    public RectTransform giftEffect;

    public OnlineTimeGiftRow[] onlineTimeGiftRowList;

    private void Start()
    {
        // Gifts beyond the number of rows are ignored.
        for (int i = 0; i < DataLoader.onlineTimeGiftList.Count; i++)
        {
            if (i < onlineTimeGiftRowList.Length)
            {
                onlineTimeGiftRowList[i].SetInfo(DataLoader.onlineTimeGiftList[i]);
            }
        }

        // Rows with no matching gift get SetInfo(null), which deactivates them. For example, 4
        // gifts and 6 rows hides rows 4 and 5.
        for (int i = DataLoader.onlineTimeGiftList.Count; i < onlineTimeGiftRowList.Length; i++)
        {
            onlineTimeGiftRowList[i].SetInfo(null);
        }

        EventManager.Instance.AddListener(ActionType.CLAIM_ONLINE_TIME_GIFT, ClaimOnlineTimeGiftCallback, true);
    }

    public override void ManualUpdate()
    {
        // giftIndex is the gift currently being worked toward. Rows before it are shown as
        // claimed, the row itself as ready or in progress, and rows after it as locked.
        int index = GameManager.Instance.signalR.dataCache.playerOnlineTime.giftIndex;

        for (int i = 0; i < DataLoader.onlineTimeGiftList.Count; i++)
        {
            if (i < onlineTimeGiftRowList.Length)
            {
                if (i == index)
                {
                    if (GameManager.Instance.signalR.dataCache.playerOnlineTime.HaveOnlineTimeGift())
                    {
                        onlineTimeGiftRowList[i].SetState(ReceiveState.WAIT_FOR_RECEIVE);
                    }
                    else
                    {
                        // The float cast prevents integer division. For example, 150000 of 300000
                        // online time gives a fill of 0.5.
                        float progress = (float)GameManager.Instance.signalR.dataCache.playerOnlineTime.onlineTime / DataLoader.onlineTimeGiftList[index].online_time;
                        onlineTimeGiftRowList[i].SetState(ReceiveState.CURRENT_PROGRESS, progress);
                    }
                }
                else if (i < index)
                {
                    onlineTimeGiftRowList[i].SetState(ReceiveState.REACHED);
                }
                else
                {
                    onlineTimeGiftRowList[i].SetState(ReceiveState.NOT_REACHED);
                }
            }
        }
    }

    public void ShowEffect(int coin, int dollar)
    {
        // Zero or negative amounts leave the text empty instead of showing "+0".
        coinTxt.text = coin > 0 ? "+" + coin : string.Empty;
        dollarTxt.text = dollar > 0 ? "+" + dollar : string.Empty;

        StartCoroutine(ShowEffectCoroutine());
    }

    /// <summary>
    /// The effect rises 100 units over 1.5 seconds. After 1 second it also fades to 0.3 alpha over
    /// 0.5 seconds, so both tweens end at about the same time. The completion handlers reset
    /// position, restore full alpha and hide the object so it is ready for the next claim.
    /// </summary>
    IEnumerator ShowEffectCoroutine()
    {
        giftEffect.gameObject.SetActive(true);
        LeanTween.moveY(giftEffect, 100, 1.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => {
            giftEffect.anchoredPosition = Vector2.zero;
            giftEffect.gameObject.SetActive(false);
        });

        yield return new WaitForSeconds(1);

        LeanTween.alpha(giftEffect, 0.3f, 0.5f).setEase(LeanTweenType.animationCurve).setOnComplete(() => {
            LeanTween.alpha(giftEffect, 1, 0);
            giftEffect.gameObject.SetActive(false);
        });
    }

    public void ClaimOnlineTimeGiftCallback(string data)
    {
        try
        {
            if (data != null)
            {
                // The reply is a flat dictionary with numeric string keys: "0" is the result code,
                // "15" the gold amount and "14" the silver amount.
                Dictionary<string, string> res = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(res["0"]) == ServiceResponse.SUCCESS)
                {
                    int gold = int.Parse(res["15"]);
                    int silver = int.Parse(res["14"]);
                    // Gold is added to the dollar balance and silver to the coin balance.
                    // HeaderMenu.SetMoney then redraws the header from these values.
                    GameManager.Instance.signalR.dataCache.PLAYER.dollar += gold;
                    GameManager.Instance.signalR.dataCache.PLAYER.coin += silver;
                    HeaderMenu.SetMoney();

                    // Arguments are in coin-then-dollar order, so silver goes to the coin text.
                    ShowEffect(silver, gold);

                    GameManager.Instance.signalR.dataCache.playerOnlineTime.ContinueCount(GameManager.Instance.signalR.dataCache.REWARD);
                    GiftMenu.Instance.giftDialog.HideDialog();
                }
                else
                {
                    GiftMenu.Instance.giftDialog.ShowErrorDialog(res);
                }
            }
            else
            {
                GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.claimGiftFailed, DialogAction.STAY, true);
            }
        }
        catch (Exception e)
        {
            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.claimGiftFailed, DialogAction.STAY, true);
            Debug.Log(e.ToString());
        }
        
    }
}

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Screen of the Achievement scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// Its rows (Achievement_Mapping's) show the server's ACHIEVEMENT data, asked for again when
/// DataCache says so; a claimed reward is paid into the cached player and marked received.
/// </summary>
public class AchievementMenu : MonoBehaviour
{
    public AchievementDialog achievementDialog;

    private static AchievementMenu instance;

    public static AchievementMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AchievementMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.UPDATE_ACHIEVEMENT, UpdateAchievementCallback, true);
        EventManager.Instance.AddListener(ActionType.RECEIVE_ACHIEVEMENT_REWARD, ReceiveAchievementRewardCallback, true);
        if (DataCache.isNeedRefreshAchievement)
        {
            GameManager.Instance.signalR.achievementHub.UpdateAchievement();
        }
        else
        {
            SetAchievementRows();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void SetAchievementRows()
    {
        foreach (AchievementRow row in Achievement_Mapping.Instance.achievementRows)
        {
            row.SetInfo();
        }
    }

    private void UpdateAchievementCallback(string data)
    {
        if (DataCache.isNeedRefreshAchievement)
        {
            // The reply could not be applied: no ACHIEVEMENT data to show.
            achievementDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
            return;
        }
        SetAchievementRows();
    }

    /// <summary>
    /// The reward asked for (AchievementHub.achievementType and achievementID) is paid and marked
    /// received, so it cannot be claimed again and no longer counts as a gift.
    /// </summary>
    private void ReceiveAchievementRewardCallback(string data)
    {
        try
        {
            Dictionary<string, string> result = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (ServiceResponse.convertToCode(result["0"]) != ResponseCode.OK)
            {
                achievementDialog.ShowErrorDialog(result);
                return;
            }
            AchievementHub hub = GameManager.Instance.signalR.achievementHub;
            RewardItem reward = DataLoader.GetAchievementRewardList(hub.achievementType)[hub.achievementID];
            PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
            player.coin += reward.Coin;
            player.dollar += reward.Dollar;
            HeaderMenu.SetMoney();

            int bit = hub.achievementID * 2;
            long achievementData = AchievementDataController.GetAchievementData(hub.achievementType);
            achievementData = (achievementData & ~(3L << bit)) | ((long)AchievementStatus.RECEIVED << bit);
            AchievementDataController.SaveAchievementData(hub.achievementType, achievementData);
            SetAchievementRows();
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            achievementDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }
}

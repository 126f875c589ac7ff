/*
 * Shows one system notice's title in a list row and lets clicking it select that notice in the
 * notice menu. It also marks the row as hot while the notice is active and within its occur time.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;

public class SystemNoticeRow : MonoBehaviour
{

    public Text title;
    public Button background;
    public Image hot;

    /// <summary>
    /// Row index set by SystemNoticeMenu.Start and used as the selection index.
    /// </summary>
    [HideInInspector]
    public int id;

    public void UpdateNotice(SystemNotice systemNotice)
    {
        if (systemNotice != null)
        {
            gameObject.SetActive(true);
            title.text = systemNotice.SYSTEM_NOTICE.title;

            DateTime currentTime = TimeUtils.GetCurrentDateTime();
            // The hot mark is hidden if either the active check or the occur-time check fails, so
            // it shows only when both pass.
            hot.gameObject.SetActive(true);
            if (!systemNotice.IsActive(currentTime))
            {
                hot.gameObject.SetActive(false);
            }
            if (!systemNotice.occurTime.IsInOccurTime(currentTime))
            {
                hot.gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores this row's index as the selection and then redraws all highlights.
    /// </summary>
    public void SelectNotice()
    {
        MessageMenu.Instance.systemNoticeMenu.selectedSystemNoticeIndex = id;
        MessageMenu.Instance.systemNoticeMenu.SetNoticeSelectedState();
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// The selected row is fully opaque and cannot be clicked again; other rows are dimmed to alpha
    /// 64 and stay clickable.
    /// </summary>
    public void SetState(bool isSelected)
    {
        if (isSelected)
        {
            title.color = new Color32(108, 229, 246, 255);
            background.interactable = false;
        }
        else
        {
            title.color = new Color32(108, 229, 246, 64);
            background.interactable = true;
        }
    }
}

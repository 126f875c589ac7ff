/*
 * Shows the chat hub's system notices in a fixed set of rows, with one selected notice shown in
 * full. Start numbers the rows so each row can report its index when clicked.
 * UpdateSystemNoticeList redraws the rows whenever an UPDATE_SYSTEM_NOTICE event arrives, and
 * SetNoticeSelectedState moves the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Newtonsoft.Json;

public class SystemNoticeMenu : MonoBehaviour
{
    public SystemNoticeRow[] systemNoticeRowList;

    public Text noticeTitle;
    public Text noticeMessage;
    public Text noticeTime;

    /// <summary>
    /// Index into the hub's notice list, and also the row id set in Start; it starts at 0.
    /// </summary>
    [HideInInspector]
    public int selectedSystemNoticeIndex;

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.UPDATE_SYSTEM_NOTICE, UpdateSystemNotice, true);

        for (int i = 0; i < systemNoticeRowList.Length; i++)
        {
            systemNoticeRowList[i].id = i;
        }

        // Skips the first draw when there are no notices.
        if (GameManager.Instance.signalR.chatHub.systemNoticeList.Count > 0)
        {
            UpdateSystemNoticeList();
            SetNoticeSelectedState();
        }
    }

    /// <summary>
    /// Trims the shared hub list to its last 25 entries by removing from the front. For example, 30
    /// notices lose the first five, while 25 or fewer give a zero or negative count and nothing is
    /// removed. It then fills rows in order, refreshes the detail text if the selected index is
    /// drawn, and hides unused rows.
    /// </summary>
    public void UpdateSystemNoticeList()
    {
        int removeCount = GameManager.Instance.signalR.chatHub.systemNoticeList.Count - 25;
        for (int i = 0; i < removeCount; i++)
        {
            GameManager.Instance.signalR.chatHub.systemNoticeList.RemoveAt(0);
        }

        int j = 0;
        for (int i = 0; i < GameManager.Instance.signalR.chatHub.systemNoticeList.Count; i++)
        {
            if (j < systemNoticeRowList.Length)
            {
                SystemNotice systemNotice = GameManager.Instance.signalR.chatHub.systemNoticeList[i];
                systemNoticeRowList[i].UpdateNotice(systemNotice);

                // Keeps the detail view current when notice content changes under the same index.
                if (i == selectedSystemNoticeIndex)
                {
                    noticeTitle.text = systemNotice.SYSTEM_NOTICE.title;
                    noticeMessage.text = systemNotice.SYSTEM_NOTICE.message;
                    noticeTime.text = systemNotice.GetSystemNoticeTime();
                }
                j++;
            }
            else
            {
                break;
            }
        }

        for (int i = j; i < systemNoticeRowList.Length; i++)
        {
            systemNoticeRowList[i].UpdateNotice(null);
        }
    }

    /// <summary>
    /// Highlights the selected row and shows its notice; it indexes rows by notice position, so
    /// each notice needs a row.
    /// </summary>
    public void SetNoticeSelectedState()
    {
        for (int i = 0; i < GameManager.Instance.signalR.chatHub.systemNoticeList.Count; i++)
        {
            systemNoticeRowList[i].SetState(i == selectedSystemNoticeIndex);
            if (i == selectedSystemNoticeIndex)
            {
                SystemNotice systemNotice = GameManager.Instance.signalR.chatHub.systemNoticeList[i];
                noticeTitle.text = systemNotice.SYSTEM_NOTICE.title;
                noticeMessage.text = systemNotice.SYSTEM_NOTICE.message;
                noticeTime.text = systemNotice.GetSystemNoticeTime();
            }
        }
    }

    public void UpdateSystemNotice(string data)
    {
        UpdateSystemNoticeList();
    }

}

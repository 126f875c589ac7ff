/*
 * Shows one mail in the list and forwards clicks on it to the mail menu. It opens the mail in the
 * detail panel, marks unread mail as read, or deletes the mail, and then redraws the list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;

public class MailRow : MonoBehaviour
{
    /// <summary>
    /// Shared with MailMenu.OpenMail, so a row and the detail panel colour a mail the same way.
    /// </summary>
    public static readonly Color systemSenderColor = new Color32(255, 99, 38, 255);
    public static readonly Color systemSubjectColor = new Color32(255, 250, 168, 255);
    public static readonly Color normalColor = new Color32(36, 36, 36, 255);

    public Text sender;
    public Text subject;
    public Text time;

    private MAIL mail;

    /// <summary>
    /// A null mail hides the row; otherwise the row shows the mail, with system and admin senders
    /// highlighted and read mails dimmed to half alpha.
    /// </summary>
    public void SetInfo(MAIL mail)
    {
        this.mail = mail;
        if (mail != null)
        {
            sender.text = mail.sender;
            subject.text = mail.subject;

            if (mail.sender_type == (int)SenderType.SYSTEM || mail.sender_type == (int)SenderType.ADMIN)
            {
                sender.color = systemSenderColor;
                subject.color = systemSubjectColor;
            }
            else
            {
                sender.color = normalColor;
                subject.color = normalColor;
            }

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
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the detail panel before the read is sent and recorded. The read request goes only for
    /// mails still flagged unread, and the list is then redrawn from the cache.
    /// </summary>
    public void ReadMail()
    {
        if (mail != null)
        {
            MessageMenu.Instance.mailMenu.OpenMail(mail);
            if (mail.is_read == 0)
            {
                GameManager.Instance.signalR.chatHub.ReadMail(mail);
                DataCache.mailController.ReadMail(mail);
                MessageMenu.Instance.mailMenu.RefreshMailBaseOnCache();
            }
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    /// <summary>
    /// Deletes on the server and in the cache without asking, then redraws; it does nothing for an
    /// empty row.
    /// </summary>
    public void DeleteMail()
    {
        if (mail != null)
        {
            GameManager.Instance.signalR.chatHub.DeleteMail(mail);
            DataCache.mailController.DeleteMail(mail);
            MessageMenu.Instance.mailMenu.RefreshMailBaseOnCache();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }
}

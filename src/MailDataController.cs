using System.Collections.Generic;

/// <summary>
/// Local copy of mail changes sent to the server, so the mail list can be redrawn at once.
/// </summary>
public class MailDataController
{
    List<MAIL> MailList
    {
        get { return GameManager.Instance.signalR.dataCache.mailList; }
    }

    public void ReadMail(MAIL mail)
    {
        List<MAIL> mailList = MailList;
        if (mail == null || mailList == null)
        {
            return;
        }
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].id == mail.id)
            {
                mailList[i].is_read = 1;
            }
        }
        mail.is_read = 1;
    }

    public void DeleteMail(MAIL mail)
    {
        List<MAIL> mailList = MailList;
        if (mail == null || mailList == null)
        {
            return;
        }
        mailList.RemoveAll(item => item.id == mail.id);
    }
}

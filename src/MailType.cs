/// <summary>
/// Kind of a mail (MAIL.mail_type); 0 is a plain message.
/// </summary>
public enum MailType
{
    REWARD = 1,
    CHEST = 2
}

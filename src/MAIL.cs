/// <summary>
/// A mail of the player's mailbox: sender (SenderType), when it was sent (seconds), whether it
/// has been read (1), its kind (MailType) and, for reward and chest mails, their data as JSON.
/// </summary>
public class MAIL
{
    public long id { get; set; }
    public string subject { get; set; }
    public string message { get; set; }
    public string sender { get; set; }
    public int sender_type { get; set; }
    public int sent_time { get; set; }
    public int is_read { get; set; }
    public int mail_type { get; set; }
    public string data { get; set; }
}

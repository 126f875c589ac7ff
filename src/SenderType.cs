/// <summary>
/// Sender of a mail (MAIL.sender_type); 0 is another player.
/// </summary>
public enum SenderType
{
    SYSTEM = 1,
    ADMIN = 2
}

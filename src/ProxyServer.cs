/// <summary>
/// Two proxy choices, stored as integers: NOT_USE is 0, PRODUCTION is 1.
/// </summary>
public enum ProxyServer
{
    NOT_USE,
    PRODUCTION
}

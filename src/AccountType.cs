/// <summary>
/// Kind of account the player signed in with; PlayerHub.GetPlayerData sends it as its integer value.
/// </summary>
public enum AccountType
{
    GUEST,
    FACEBOOK,
    GOOGLE,
    GAME_CENTER
}

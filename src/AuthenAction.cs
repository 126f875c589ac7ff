/// <summary>
/// Chooses whether authentication registers a new account or logs in.
/// </summary>
public enum AuthenAction {
    Register,
    Login
}

/// <summary>
/// Id of a game feature that the server may lock (GAME_FEATURES_LOCKED.feature_id).
/// </summary>
public enum GameFeatureID
{
}

/// <summary>
/// A game feature (GameFeatureID) that the server has locked for this player.
/// </summary>
public class GAME_FEATURES_LOCKED
{
    public int feature_id { get; set; }
}

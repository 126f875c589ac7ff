/*
 * Looks up the server-sent locked-features list and returns the first record whose feature_id
 * matches the given feature, or null when that feature has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class GameFeaturesDataController
{
    public GameFeaturesDataController()
    {

    }

    public GAME_FEATURES_LOCKED IsFeatureLocked(GameFeatureID featureID)
    {
        List<GAME_FEATURES_LOCKED> gameFeaturesList = GameManager.Instance.signalR.dataCache.GAME_FEATURES_LOCKED_LIST;
        GAME_FEATURES_LOCKED result = null;
        int featureId = (int)featureID;
        for (int i = 0; i < gameFeaturesList.Count; i++)
        {
            if (gameFeaturesList[i].feature_id == featureId)
            {
                result = gameFeaturesList[i];
                break;
            }
        }
        return result;
    }
}

/*
 * Loads per-screen UI strings from JSON text assets under Resources. GetData builds the resource
 * path from the language and the screen id, and LoadTextFromResource reads the asset's text. A
 * switch then picks the concrete type that Newtonsoft.Json deserializes into, and the result is
 * returned as IText for the caller to cast. currentLanguage is the shared setting that the mapping
 * classes pass in. Setting it refreshes no label, so each screen's change method must be called
 * again.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public static class LanguageLoad
{
    /// <summary>
    /// Each GetData call in the mapping classes reads this field at the time of the call, so a
    /// screen shows the language that was set when its change method last ran.
    /// </summary>
    public static Language currentLanguage;

    /// <summary>
    /// Loads the text from resource with a given resource name in a Unity project. Use: LoadTextFromResource("Data/Language/testLanguage").
    /// </summary>
    /// <param name="resourceName">Name of the resource.</param>
    public static string LoadTextFromResource(string resourceName)
    {
        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        // The as cast gives null both when nothing is found and when the asset is not a TextAsset.
        TextAsset file = Resources.Load(resourceName) as TextAsset;
        // A missing or non-text asset returns String.Empty instead of null, so the deserializer
        // always receives a string.
        string textData = String.Empty;

        if (file != null)
        {
           textData = file.text;

        }

        return textData;
    }


    public static IText GetData(SceneID idScene, Language language)
    {
        IText data = null;
        // For SceneID.Shop this gives "Data/Language/" plus the language's ToString name plus
        // "/Shop". Each asset must therefore be named exactly as the enum member's ToString
        // output, for example Map_HamToiTut.
        string url = "Data/Language/" + language.ToString() + "/" + idScene.ToString();
        
        // Each case fixes the type the JSON maps onto. It must match the cast done by the calling
        // mapping class, or that cast throws InvalidCastException.
        switch (idScene)
        {

            case SceneID.Login:
                data = JsonConvert.DeserializeObject<LoginText>(LoadTextFromResource(url));
                break;

            case SceneID.Loading:
                data = JsonConvert.DeserializeObject < LoadingText>(LoadTextFromResource(url));
                break;

            case SceneID.ChooseMapOffline:
                data = JsonConvert.DeserializeObject< ChooseMapOfflineText>(LoadTextFromResource(url));
                break;

            

            case SceneID.Achievement:
                data = JsonConvert.DeserializeObject<AchievementText>(LoadTextFromResource(url));
                break;

            case SceneID.ChangeName:
                data = JsonConvert.DeserializeObject<ChangeNameText>(LoadTextFromResource(url));
                break;

            case SceneID.ChooseRegion:
                data = JsonConvert.DeserializeObject<ChooseRegionText>(LoadTextFromResource(url));
                break;

            case SceneID.DailyGift:
                data = JsonConvert.DeserializeObject<DailyGiftText>(LoadTextFromResource(url));
                break;

            case SceneID.DailyLogin:
                data = JsonConvert.DeserializeObject<DailyLoginText>(LoadTextFromResource(url));
                break;

            case SceneID.Enhancement:
                data = JsonConvert.DeserializeObject<EnhancementText>(LoadTextFromResource(url));
                break;

            case SceneID.Lobby:
                data = JsonConvert.DeserializeObject<LobbyText>(LoadTextFromResource(url));
                break;

           

            case SceneID.Mission:
                data = JsonConvert.DeserializeObject<MissionText>(LoadTextFromResource(url));
                break;

            case SceneID.PurchaseMenu:
                data = JsonConvert.DeserializeObject<PurchaseMenuText>(LoadTextFromResource(url));
                break;

            case SceneID.Shop:
                data = JsonConvert.DeserializeObject<ShopText>(LoadTextFromResource(url));
                break;

            case SceneID.SpinReward:
                data = JsonConvert.DeserializeObject<SpinRewardText>(LoadTextFromResource(url));
                break;

            case SceneID.UserInfo:
                data = JsonConvert.DeserializeObject<UserInfoText>(LoadTextFromResource(url));
                break;

            case SceneID.VipMenu:
                data = JsonConvert.DeserializeObject<VIPMenuText>(LoadTextFromResource(url));
                break;

            case SceneID.WaitingRoom:
                data = JsonConvert.DeserializeObject<WaitingRoomText>(LoadTextFromResource(url));
                break;

            case SceneID.Map:
                data = JsonConvert.DeserializeObject<MapLanguageText>(LoadTextFromResource(url));
                break;

            case SceneID.EnhancementTut:
                data = JsonConvert.DeserializeObject<EnhancementTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.FirstSceneTut:
                data = JsonConvert.DeserializeObject<FirstSceneText>(LoadTextFromResource(url));
                break;

            case SceneID.LobbyTut:
                data = JsonConvert.DeserializeObject<LobbyTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.MainMenuTut:
                data = JsonConvert.DeserializeObject<MainMenuTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.Map_HamToiTut:
                data = JsonConvert.DeserializeObject<Map_HamtoiTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.ShopTut:
                data = JsonConvert.DeserializeObject<ShopTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.WaitingRoomTut:
                data = JsonConvert.DeserializeObject<WaitingRoomTutorialText>(LoadTextFromResource(url));
                break;

            case SceneID.MainMenu:
                data = JsonConvert.DeserializeObject<MainMenuText>(LoadTextFromResource(url));
                break;

            

        }
        // An id that has no case falls through the switch and returns null, and a caller that
        // reads fields from the result then gets a NullReferenceException.
        return data;
    }

}

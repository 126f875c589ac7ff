/*
 * Localizes the room lobby from the Lobby data for the current language: the create and quick play
 * buttons, the room list column headers, the game mode descriptions, the password and option
 * labels, and the create, join and cancel buttons. Awake or the first Instance read stores the
 * component in a static field, and OnDestroy clears it. ChangeLobbyLanguage can be called again to
 * re-read the data.
 */
using UnityEngine;
using UnityEngine.UI;
public class Lobby_Mapping : MonoBehaviour
{
    public Text createRoom;
    public Text quickPlay;
    public Text headerRoomName;
    public Text headerMapName;
    public Text headerMode;
    public Text headerNumerPlayer;
    public Text headerStatus;
    public Text createMaxPlayerLabel;
    public Text deadthMathDesc;
    public Text teamMathDesc;
    public Text bombDesc;
    public Text bossDesc;
    public Text captureFlagDesc;
    public Text passwordLabel;
    public Text passwordPlaceHoldLabelCreate;
    public Text passwordPlaceHoldLabelJoin;
    public Text joinPlaying;
    public Text allowChangeTeam;
    public Text allowInspector;
    public Text confirmCreate;
    public Text confirmJoin;
    public Text cancelLabel;
    public Text roomNameLabel;
    public LobbyText dataLanguage;

    static Lobby_Mapping instance;
    public static Lobby_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Lobby_Mapping>();
                instance.ChangeLobbyLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeLobbyLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeLobbyLanguage()
    {
        dataLanguage = (LobbyText)LanguageLoad.GetData(SceneID.Lobby, LanguageLoad.currentLanguage);
        // Several labels share one key, so the JSON has fewer entries than there are Text fields.
        createRoom.text = dataLanguage.createRoom;
        quickPlay.text = dataLanguage.quickPlay;
        headerRoomName.text = dataLanguage.headerRoomName;
        headerMapName.text = dataLanguage.headerMapName;
        headerMode.text = dataLanguage.headerMode;
        headerNumerPlayer.text = dataLanguage.headerNumerPlayer;
        headerStatus.text = dataLanguage.headerStatus;
        deadthMathDesc.text = dataLanguage.deadthMathDesc;
        teamMathDesc.text = dataLanguage.teamMathDesc;
        bombDesc.text = dataLanguage.bombDesc;
        bossDesc.text = dataLanguage.bossDesc;
        captureFlagDesc.text = dataLanguage.captureFlagDesc;
        passwordLabel.text = dataLanguage.passwordLabel;
        // The password label and both password placeholders all show passwordLabel, so editing
        // that one string changes three places.
        passwordPlaceHoldLabelCreate.text = dataLanguage.passwordLabel;
        passwordPlaceHoldLabelJoin.text = dataLanguage.passwordLabel;
        joinPlaying.text = dataLanguage.joinPlaying;
        allowChangeTeam.text = dataLanguage.allowChangeTeam;
        allowInspector.text = dataLanguage.allowInspector;
        // The create and join confirm buttons both read confirm.
        confirmCreate.text = dataLanguage.confirm;
        confirmJoin.text = dataLanguage.confirm;
        cancelLabel.text = dataLanguage.cancel;
        // The room name field label reuses the room name column header. The create panel's max
        // player label reuses the player count header, and it is set last.
        roomNameLabel.text = dataLanguage.headerRoomName;
        createMaxPlayerLabel.text = dataLanguage.headerNumerPlayer;
    }
}

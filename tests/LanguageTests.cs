/*
 * Checks that the lobby screen fills its labels from the language texts when it wakes, comparing
 * some labels with known English texts and others with each other.
 */
using UnityEngine.UI;
using Xunit;

public class LanguageTests : GameTest
{
    [Fact]
    public void LobbyLabelsShowTheLobbyTextsAfterAwake()
    {
        Lobby_Mapping lobby = InScene<Lobby_Mapping>(m =>
        {
            foreach (var field in typeof(Lobby_Mapping).GetFields())
            {
                if (field.FieldType == typeof(Text))
                {
                    // Every public Text field gets its own object before Awake, as a scene would
                    // provide.
                    field.SetValue(m, new UnityEngine.GameObject(field.Name).AddComponent<Text>());
                }
            }
        });

        Assert.Equal("Create room", lobby.createRoom.text);
        Assert.Equal("Quick play", lobby.quickPlay.text);
        // Labels that share a key show the same text.
        Assert.Equal(lobby.passwordLabel.text, lobby.passwordPlaceHoldLabelJoin.text);
        Assert.Equal(lobby.headerRoomName.text, lobby.roomNameLabel.text);
        Assert.False(string.IsNullOrEmpty(lobby.cancelLabel.text));
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// An online game as the game server describes it: mode, round state (GameState), scores, the bomb
/// and flags, and its players keyed by in-game id. The server sends it whole on joining
/// (DeserializeFull) and then in brief updates (DeserializeBrief) holding the changed game fields
/// and, under "players", each player's update as PlayerInfo.SerializeInGame writes it.
/// </summary>
public class Game
{
    public string name;
    public int mode;
    public int state;
    public bool isOver;
    public FlagOwner roundWinner;

    public int swatTeamPoint;
    public int terroristTeamPoint;
    public int swatFlagPoint;
    public int terroristFlagPoint;
    public int swatBossId = -1;
    public int terroristBossId = -1;

    public C4Boom c4Boom;
    public GameMap map = new GameMap();
    public Dictionary<int, PlayerInfo> playerList = new Dictionary<int, PlayerInfo>();

    /// <summary>
    /// A field in the data replaces this game's whole field.
    /// </summary>
    private static readonly JsonSerializerSettings replaceSettings = new JsonSerializerSettings
    {
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    /// <summary>
    /// Reads the whole game; its players are marked as joined to it (joinedGameName), as the ones
    /// that join later are.
    /// </summary>
    public void DeserializeFull(string data)
    {
        JsonConvert.PopulateObject(data, this, replaceSettings);
        foreach (PlayerInfo player in playerList.Values)
        {
            player.joinedGameName = name;
        }
    }

    /// <summary>
    /// Merges a brief update into this game; false when it cannot be read. Players not in the game
    /// are skipped.
    /// </summary>
    public bool DeserializeBrief(string data)
    {
        try
        {
            JObject brief = JObject.Parse(data);
            JToken players = brief["players"];
            brief.Remove("players");
            JsonConvert.PopulateObject(brief.ToString(), this, replaceSettings);

            if (players != null)
            {
                foreach (JProperty player in players.Children<JProperty>())
                {
                    PlayerInfo info;
                    if (playerList.TryGetValue(int.Parse(player.Name), out info))
                    {
                        info.DeserializeBrief(player.Value.Type == JTokenType.String ? (string)player.Value : player.Value.ToString());
                    }
                }
            }
            return true;
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return false;
        }
    }

    public void AddPlayer(PlayerInfo player)
    {
        playerList[player.inGameId] = player;
    }

    /// <summary>
    /// The player with this account id, or null.
    /// </summary>
    public PlayerInfo GetPlayerById(int id)
    {
        foreach (PlayerInfo player in playerList.Values)
        {
            if (player.id == id)
            {
                return player;
            }
        }
        return null;
    }

    public void UpdateGameState(Game other)
    {
        state = other.state;
        isOver = other.isOver;
        roundWinner = other.roundWinner;
    }

    /// <summary>
    /// Takes over the scores, the bomb and the players' state, score and roles of other; players
    /// only other has are added.
    /// </summary>
    public void SetGameInfo(Game other)
    {
        swatTeamPoint = other.swatTeamPoint;
        terroristTeamPoint = other.terroristTeamPoint;
        swatFlagPoint = other.swatFlagPoint;
        terroristFlagPoint = other.terroristFlagPoint;
        swatBossId = other.swatBossId;
        terroristBossId = other.terroristBossId;

        if (other.c4Boom == null)
        {
            c4Boom = null;
        }
        else
        {
            if (c4Boom == null)
            {
                c4Boom = new C4Boom();
            }
            c4Boom.SetValue(other.c4Boom);
        }

        foreach (KeyValuePair<int, PlayerInfo> pair in other.playerList)
        {
            PlayerInfo player;
            if (!playerList.TryGetValue(pair.Key, out player))
            {
                playerList.Add(pair.Key, pair.Value);
            }
            else if (player != pair.Value)
            {
                player.SetPositionAndInputData(pair.Value);
                player.statisticData.SetValue(pair.Value.statisticData);
                player.isBot = pair.Value.isBot;
                player.isAIMaster = pair.Value.isAIMaster;
            }
        }
    }
}

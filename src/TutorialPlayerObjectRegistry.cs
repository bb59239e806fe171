// The server's list of players: its own (no connection) and one per connected client.
using System.Collections.Generic;

public static class TutorialPlayerObjectRegistry
{
    static readonly List<TutorialPlayerObject> players = new List<TutorialPlayerObject>();

    public static TutorialPlayerObject ServerPlayer
    {
        get { return players.Find(p => p.IsServer); }
    }

    public static TutorialPlayerObject CreateServerPlayer()
    {
        return CreatePlayer(null);
    }

    public static TutorialPlayerObject CreateClientPlayer(BoltConnection connection)
    {
        return CreatePlayer(connection);
    }

    /// <summary>
    /// The player of that connection, or null when there is none.
    /// </summary>
    public static TutorialPlayerObject GetTutorialPlayer(BoltConnection connection)
    {
        return players.Find(p => p.Connection == connection);
    }

    static TutorialPlayerObject CreatePlayer(BoltConnection connection)
    {
        var player = new TutorialPlayerObject();
        player.Connection = connection;
        players.Add(player);
        return player;
    }
}

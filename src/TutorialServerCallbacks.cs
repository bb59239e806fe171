/*
 * Server-only global listener for the Boot scene. It registers the host player on Awake and one
 * player per connecting client, then spawns each player's entities once the scene has loaded on
 * that player's side: locally for the host, per connection for clients.
 */
using UnityEngine;
using Bolt;

[BoltGlobalBehaviour(BoltNetworkModes.Server, "Boot")]
public class TutorialServerCallbacks : GlobalEventListener
{
    void Awake()
    {
        TutorialPlayerObjectRegistry.CreateServerPlayer();
    }

    public override void Connected(BoltConnection connection)
    {
        TutorialPlayerObjectRegistry.CreateClientPlayer(connection);
    }

    public override void SceneLoadLocalDone(string map)
    {
        TutorialPlayerObjectRegistry.ServerPlayer.SpawnEntity();
    }

    public override void SceneLoadRemoteDone(BoltConnection connection)
    {
        TutorialPlayerObjectRegistry.GetTutorialPlayer(connection).SpawnEntity();
    }
}

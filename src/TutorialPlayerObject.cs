/*
 * Per-player record for a networked session: it holds the player's connection and, after
 * SpawnEntity, the selector and pawn entities it created, whose control goes either to the local
 * peer or to that connection.
 */
using UnityEngine;
using Bolt;

public class TutorialPlayerObject {
    BoltEntity _selectorEntity;
    BoltEntity _pawnEntity;

    BoltConnection _connection;

    public BoltEntity SelectorEntity{
        get { return _selectorEntity; }
    }

    public BoltEntity PawnEntity{
        get { return _pawnEntity; }
    }

    public BoltConnection Connection{
        get { return _connection; }
        set { _connection = value; }
    }

    public bool IsServer {
        // A null connection marks the host's own player, so Connection must be set before
        // SpawnEntity is called for a remote player, or that player's entities stay under local
        // control.
        get { return _connection == null; }
    }

    public bool IsClient {
        get { return _connection != null; }
    }

    public void SpawnEntity() {
        _selectorEntity = BoltNetwork.Instantiate(BoltPrefabs.SelectorEntity);
        _pawnEntity = BoltNetwork.Instantiate(BoltPrefabs.PawnEntity);

        if (IsServer)
        {
            _selectorEntity.TakeControl();
            _pawnEntity.TakeControl();
        }
        else
        {
            _selectorEntity.AssignControl(_connection);
            _pawnEntity.AssignControl(_connection);
        }
    }
}

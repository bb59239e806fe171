/*
 * Global listener that gathers every attached entity carrying a selector or pawn net inputer. Once
 * two of each are present, with exactly one of each controlled locally, it labels them as the
 * server's and the client's inputers for static lookup. EntityAttached and ControlOfEntityGained
 * both rerun the check, because control can arrive after attachment. Until the check succeeds, the
 * four getters return null, and all of them read the instance stored in Awake.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Bolt;
using Debug = UnityEngine.Debug;

[BoltGlobalBehaviour("Boot")]
public class a3boltNetInputerManager : GlobalEventListener
{
    #region const

    private static a3boltNetInputerManager _instance;


    private a3boltSelectorNetInputer _serverSelectorInputer;
    private a3boltSelectorNetInputer _clientSelectorInputer;

    private a3boltPawnNetInputer _serverPawnInputer;
    private a3boltPawnNetInputer _clientPawnInputer;

    /// <summary>
    /// Entities are only ever added to these lists, never removed, so once either list holds more
    /// than two entries the roles keep their last assignment.
    /// </summary>
    private readonly List<BoltEntity> _selectorInputerList = new List<BoltEntity>();
    private readonly List<BoltEntity> _pawnInputerList = new List<BoltEntity>();


    #endregion

    #region callback

    /// <summary>
    /// Manager instance for singleton access
    /// </summary>
    public static a3boltNetInputerManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Stores the instance for singleton access
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    #endregion

    #region method

    public override void SceneLoadLocalDone(string map)
    {
        
    }

    public override void ControlOfEntityGained(BoltEntity obj)
    {
        Check();
    }

    public override void EntityAttached(BoltEntity entity)
    {
        var _selectorInputer = entity.GetComponent<a3boltSelectorNetInputer>();
        var _pawnInputer = entity.GetComponent<a3boltPawnNetInputer>();
        // An entity that has both components is added to both lists.
        if (_selectorInputer)
        {
            _selectorInputerList.Add(entity);
        }

        if (_pawnInputer)
        {
            _pawnInputerList.Add(entity);
        }

        Check();
    }

    /// <summary>
    /// Maps "server" or "client" onto control, which depends on the peer: on the server, true finds
    /// the entity it controls; on a client, true finds the one it does not control, since that one
    /// belongs to the server. Example on a client with [A controlled here, B]: true returns B,
    /// false returns A. List.Find returns null when nothing matches.
    /// </summary>
    private static BoltEntity TryFindInputer(List<BoltEntity> list, bool findServerOrClient)
    {
        BoltEntity _resultEntity;
        if (BoltNetwork.IsServer)
        {
            _resultEntity =
                list.Find(e => findServerOrClient ? e.hasControl : e.hasControl == false);
        }
        else
        {
            _resultEntity =
                list.Find(e => findServerOrClient ? e.hasControl == false : e.hasControl);
        }

        return _resultEntity;
    }


    public static a3boltSelectorNetInputer GetServerSelectorInputer()
    {
        return _instance._serverSelectorInputer;
    }

    public static a3boltSelectorNetInputer GetClientSelectorInputer()
    {
        return _instance._clientSelectorInputer;
    }

    public static a3boltPawnNetInputer GetServerPawnInputer()
    {
        return _instance._serverPawnInputer;
    }

    public static a3boltPawnNetInputer GetClientPawnInputer()
    {
        return _instance._clientPawnInputer;
    }

    private void Check()
    {
        // Roles resolve only when each list holds exactly two entries, one of them controlled
        // here. Every later attach or control change reassigns them while that holds.
        if (_selectorInputerList.Count == 2 && _pawnInputerList.Count == 2 &&
            _selectorInputerList.Count(e => e.hasControl) == 1 && _pawnInputerList.Count(e => e.hasControl) == 1)

        {
            // The guard above ensures one controlled and one uncontrolled entry in each list, so
            // each lookup finds an entity before GetComponent is called on it.
            BoltEntity _entity = TryFindInputer(_selectorInputerList, true);
            _serverSelectorInputer = _entity.GetComponent<a3boltSelectorNetInputer>();

            _entity = TryFindInputer(_selectorInputerList, false);
            _clientSelectorInputer = _entity.GetComponent<a3boltSelectorNetInputer>();

            _entity = TryFindInputer(_pawnInputerList, true);
            _serverPawnInputer = _entity.GetComponent<a3boltPawnNetInputer>();
            // Each pawn inputer is simulated on its own player's peer, where that player reads Device0.
            _serverPawnInputer.P1OrP2 = true;

            _entity = TryFindInputer(_pawnInputerList, false);
            _clientPawnInputer = _entity.GetComponent<a3boltPawnNetInputer>();
            _clientPawnInputer.P1OrP2 = true;
            Debug.Log("Server & Client inputer is ready");
        }
        else
        {
            Debug.LogFormat("_selectorInputerList.Count = {0}, _clientPawnInputer.Count = {1}",
                _selectorInputerList.Count, _pawnInputerList.Count);
        }
    }

    #endregion
}

// Stands in for the Bolt network runtime's global types: the session (BoltNetwork), entities, connections, listener attribute.
using System;
using System.Collections.Generic;
using Bolt;
using UnityEngine;

// Marks a GlobalEventListener that a session creates for its mode and scenes (every mode when none is given).
[AttributeUsage(AttributeTargets.Class)]
public sealed class BoltGlobalBehaviourAttribute : Attribute
{
    internal readonly BoltNetworkModes? m_Mode;
    internal readonly string[] m_Scenes;

    public BoltGlobalBehaviourAttribute(params string[] scenes)
    {
        m_Scenes = scenes;
    }

    public BoltGlobalBehaviourAttribute(BoltNetworkModes mode, params string[] scenes)
    {
        m_Mode = mode;
        m_Scenes = scenes;
    }
}

public enum BoltNetworkModes
{
    Server = 1,
}

// A remote peer of the session.
public sealed class BoltConnection
{
    internal BoltConnection()
    {
    }
}

// The session: a server or a client of one peer over TCP, both stepping in lock-step at each fixed step (BoltSession).
public static class BoltNetwork
{
    internal static bool s_IsServer, s_IsClient;
    internal static int s_Frame, s_ServerFrame;

    public static bool IsServer
    {
        get { return s_IsServer; }
    }

    public static bool IsClient
    {
        get { return s_IsClient; }
    }

    public static int Frame
    {
        get { return s_Frame; }
    }

    public static int ServerFrame
    {
        get { return s_ServerFrame; }
    }

    // On the server: the entity of the registered prefab, owned here, attached at once and created on the client.
    public static BoltEntity Instantiate(PrefabId prefabId)
    {
        if (!s_IsServer)
            throw new InvalidOperationException("BoltNetwork.Instantiate(prefab " + prefabId.m_Value + "): no Bolt server is running");
        return BoltSession.Create(prefabId.m_Value, 0, true, false);
    }

    // ---- The host's part (play/, tests): what the engine's launcher and scene loading did.

    /// <summary>Starts a server listening at address:port (0 picks a free one) and returns the port; its first step waits for the client.</summary>
    public static int StartServer(string address, int port)
    {
        return BoltSession.Start(true, address, port);
    }

    /// <summary>Starts a client of the server at address:port; its first step connects.</summary>
    public static void StartClient(string address, int port)
    {
        BoltSession.Start(false, address, port);
    }

    /// <summary>The entity prefab that Instantiate(id) creates on both peers.</summary>
    public static void RegisterPrefab(PrefabId id, GameObject prefab)
    {
        BoltSession.s_Prefabs[id.m_Value] = prefab;
    }

    /// <summary>Tells the session the engine has (re)built scene map: creates its global listeners and reports the load.</summary>
    public static void SceneLoaded(string map)
    {
        BoltSession.SceneLoaded(map);
    }

    /// <summary>Closes the connection and ends the session (an engine reset does too).</summary>
    public static void Shutdown()
    {
        BoltSession.Shutdown();
    }
}

// A networked object: the session attaches it and sets who owns and who controls it.
public class BoltEntity : MonoBehaviour
{
    [NonSerialized] internal int m_Id;
    [NonSerialized] internal bool m_IsOwner;
    [NonSerialized] internal bool m_HasControl;
    [NonSerialized] internal bool m_Announced;
    [NonSerialized] internal BoltConnection m_Controller;
    [NonSerialized] internal IState m_State;
    [NonSerialized] internal readonly List<Command> m_Commands = new List<Command>();

    public bool isOwner
    {
        get { return m_IsOwner; }
    }

    public bool hasControl
    {
        get { return m_HasControl; }
    }

    public void TakeControl()
    {
        if (!m_IsOwner)
        {
            Debug.LogError("Only the owner can take control of " + name);
            return;
        }
        if (m_Controller != null && m_Announced)
            BoltSession.Send("control " + m_Id + " 0");
        m_HasControl = true;
        m_Controller = null;
        BoltSession.ToListeners(l => l.ControlOfEntityGained(this));
    }

    // The client learns it with the entity, or at the next step when the entity is already there.
    public void AssignControl(BoltConnection connection)
    {
        if (!m_IsOwner)
        {
            Debug.LogError("Only the owner can assign control of " + name);
            return;
        }
        m_HasControl = false;
        m_Controller = connection;
        if (m_Announced)
            BoltSession.Send("control " + m_Id + " 1");
    }

    // Queued commands wait for the session to execute them; only the controller queues.
    public bool QueueInput(Command command)
    {
        if (!m_HasControl)
            return false;
        m_Commands.Add(command);
        return true;
    }
}

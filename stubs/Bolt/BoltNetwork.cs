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

// The session. None runs yet (no launcher here), so both modes read false, frames stay 0 and nothing is instantiated.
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

    public static BoltEntity Instantiate(PrefabId prefabId)
    {
        throw new InvalidOperationException("BoltNetwork.Instantiate(prefab " + prefabId.m_Value + "): no Bolt session is running");
    }
}

// A networked object: the session attaches it and sets who owns and who controls it.
public class BoltEntity : MonoBehaviour
{
    [NonSerialized] internal bool m_IsOwner;
    [NonSerialized] internal bool m_HasControl;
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
        m_HasControl = true;
        m_Controller = null;
    }

    public void AssignControl(BoltConnection connection)
    {
        if (!m_IsOwner)
        {
            Debug.LogError("Only the owner can assign control of " + name);
            return;
        }
        m_HasControl = false;
        m_Controller = connection;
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

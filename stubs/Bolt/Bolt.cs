// Stands in for the Bolt network runtime's namespace Bolt: commands, entity behaviours, states, global listeners.
using System.Collections.Generic;
using UnityEngine;

namespace Bolt
{
    public delegate void PropertyCallbackSimple();

    public struct PrefabId
    {
        internal readonly int m_Value;

        internal PrefabId(int value)
        {
            m_Value = value;
        }
    }

    // An input for the owner; the session numbers the ones it carries so that their results find them again.
    public abstract class Command
    {
        internal int m_Seq;
    }

    // A replicated transform; IState.SetTransforms binds the local transform it follows.
    public sealed class NetworkTransform
    {
        internal Transform m_Simulate;
        internal Vector3? m_Sent;
    }

    public interface IState
    {
        void AddCallback(string path, PropertyCallbackSimple callback);
        void SetTransforms(NetworkTransform transform, Transform simulate);
    }

    // The values of an entity's state: a new value calls the callbacks added for its path, and the owner's reach the peer.
    internal abstract class State : IState
    {
        readonly Dictionary<string, PropertyCallbackSimple> m_Callbacks = new Dictionary<string, PropertyCallbackSimple>();
        internal readonly List<NetworkTransform> m_Transforms = new List<NetworkTransform>();
        internal BoltEntity m_Entity;

        public void AddCallback(string path, PropertyCallbackSimple callback)
        {
            m_Callbacks.TryGetValue(path, out var callbacks);
            m_Callbacks[path] = callbacks + callback;
        }

        public void SetTransforms(NetworkTransform transform, Transform simulate)
        {
            transform.m_Simulate = simulate;
            if (!m_Transforms.Contains(transform))
                m_Transforms.Add(transform);
        }

        protected void Set<T>(ref T field, T value, string path)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            if (m_Entity.m_IsOwner)
                BoltSession.Send("state " + m_Entity.m_Id + " " + path + " " + BoltSession.Format(value));
            if (m_Callbacks.TryGetValue(path, out var callbacks))
                BoltSession.Call(() => callbacks());
        }
    }

    // A script of an entity; the session calls Attached once, SimulateController on the controller and ExecuteCommand.
    public abstract class EntityBehaviour : MonoBehaviour
    {
        BoltEntity m_Entity;

        public BoltEntity entity
        {
            get
            {
                if (!m_Entity)
                    m_Entity = GetComponent<BoltEntity>();
                return m_Entity;
            }
            set { m_Entity = value; }
        }

        public virtual void Attached()
        {
        }

        public virtual void SimulateController()
        {
        }

        public virtual void ExecuteCommand(Command command, bool resetState)
        {
        }
    }

    public abstract class EntityBehaviour<TState> : EntityBehaviour where TState : IState
    {
        public TState state
        {
            get { return (TState)entity.m_State; }
        }
    }

    // Receives the session's callbacks; the session creates the [BoltGlobalBehaviour] ones for its mode and scene.
    public abstract class GlobalEventListener : MonoBehaviour
    {
        public virtual void Connected(BoltConnection connection)
        {
        }

        public virtual void ControlOfEntityGained(BoltEntity entity)
        {
        }

        public virtual void EntityAttached(BoltEntity entity)
        {
        }

        public virtual void SceneLoadLocalDone(string map)
        {
        }

        public virtual void SceneLoadRemoteDone(BoltConnection connection)
        {
        }
    }
}

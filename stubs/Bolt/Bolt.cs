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

    public abstract class Command
    {
    }

    // A replicated transform; IState.SetTransforms binds the local transform it follows.
    public sealed class NetworkTransform
    {
        internal Transform m_Simulate;
    }

    public interface IState
    {
        void AddCallback(string path, PropertyCallbackSimple callback);
        void SetTransforms(NetworkTransform transform, Transform simulate);
    }

    // The values of an entity's state: setting a property to a new value calls the callbacks added for its path.
    internal abstract class State : IState
    {
        readonly Dictionary<string, PropertyCallbackSimple> m_Callbacks = new Dictionary<string, PropertyCallbackSimple>();

        public void AddCallback(string path, PropertyCallbackSimple callback)
        {
            m_Callbacks.TryGetValue(path, out var callbacks);
            m_Callbacks[path] = callbacks + callback;
        }

        public void SetTransforms(NetworkTransform transform, Transform simulate)
        {
            transform.m_Simulate = simulate;
        }

        protected void Set<T>(ref T field, T value, string path)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            if (m_Callbacks.TryGetValue(path, out var callbacks))
                callbacks();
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

    // Receives the session's callbacks; a session creates the [BoltGlobalBehaviour] ones, so none exist without one.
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

// Stands in for the engine's GameObject, Component, Behaviour and MonoBehaviour: components on an object,
// active state, lookups up and down the hierarchy, coroutines and SendMessage. EngineHost sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_ActiveCached;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] int m_Layer;

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = EngineHost.BuildingAssets;
            EngineHost.Register(this);
            EngineHost.Attach(this, new Transform());
            EngineHost.Created(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any value is stored here, unlike Unity, which logs an error and keeps the layer
            // unless the value is in the range 0 to 31.
            set { m_Layer = value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            EngineHost.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)EngineHost.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = new List<T>();
            Collect(m_Transform, includeInactive, all, true);
            return all.Count > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var all = new List<T>();
            Collect(m_Transform, includeInactive, all, false);
            return all.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                return;
            foreach (var c in t.m_GameObject.m_Components)
            {
                if (c is T x && !c.m_Destroyed)
                {
                    into.Add(x);
                    if (firstOnly)
                        return;
                }
            }
            foreach (var child in t.m_Children)
            {
                Collect(child, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0)
                    return;
            }
        }

        internal T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var all = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                    continue;
                foreach (var c in t.m_GameObject.m_Components)
                    if (c is T x && !c.m_Destroyed)
                        all.Add(x);
            }
            return all.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            var all = m_GameObject.GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInParent<T>()
        {
            return m_GameObject.GetComponentsInParent<T>(false);
        }

        public void SendMessage(string methodName)
        {
            EngineHost.SendMessage(m_GameObject, methodName);
        }

        // Engine-side hooks for the built-in components (particles, physics): called as the object
        // becomes active in the scene or stops being so.
        internal virtual void HostEnable()
        {
        }

        internal virtual void HostDisable()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnableSent;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal int m_LiveOrder;
        [NonSerialized] internal EngineHost.Messages m_Messages;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.m_Done = true;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}

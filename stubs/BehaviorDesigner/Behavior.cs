// Stands in for Behavior Designer's runtime (BehaviorDesigner.Runtime): tree assets and the component that runs them.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class ExternalBehavior : ScriptableObject
    {
        // Host's part: the root of the tree this asset holds. Each tree component runs its own copy of the tasks.
        public Task RootTask { get; set; }
    }

    public class ExternalBehaviorTree : ExternalBehavior
    {
    }

    // Runs a copy of its external tree once per frame; a finished tree starts again next frame.
    public abstract class Behavior : MonoBehaviour
    {
        ExternalBehavior m_External;
        [NonSerialized] Task m_Root;

        public ExternalBehavior ExternalBehavior
        {
            get { return m_External; }
            set
            {
                if (m_External == value)
                    return;
                if (m_Root != null)
                    m_Root.Abort();
                m_Root = null;
                m_External = value;
            }
        }

        void Update()
        {
            if (m_Root == null)
            {
                if (!m_External || m_External.RootTask == null)
                    return;
                var all = new List<Task>();
                m_Root = m_External.RootTask.Copy(gameObject, all);
                foreach (var task in all)
                    task.OnAwake();
            }
            m_Root.Tick();
        }

        void OnDisable()
        {
            if (m_Root != null)
                m_Root.Abort();
        }
    }

    public class BehaviorTree : Behavior
    {
    }
}

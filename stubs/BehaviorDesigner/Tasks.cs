// Stands in for Behavior Designer's tasks (BehaviorDesigner.Runtime.Tasks): task, conditional, action, Sequence, Selector,
// Parallel.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure = 1,
        Success = 2,
        Running = 3,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category)
        {
        }
    }

    public abstract class Task
    {
        internal GameObject m_GameObject;
        internal bool m_Running;

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        // Editor drawing: never called here.
        public virtual void OnDrawGizmos()
        {
        }

        // One pass this frame: OnStart when the task is entered, OnEnd once it stops running.
        internal TaskStatus Tick()
        {
            if (!m_Running)
            {
                m_Running = true;
                OnStart();
            }
            var status = Run();
            if (status != TaskStatus.Running)
            {
                m_Running = false;
                OnEnd();
            }
            return status;
        }

        internal virtual TaskStatus Run()
        {
            return OnUpdate();
        }

        // Ends a running task early (its tree stops or changes).
        internal virtual void Abort()
        {
            if (m_Running)
            {
                m_Running = false;
                OnEnd();
            }
        }

        // A tree's own copy of a task asset, collected in pre-order for OnAwake.
        internal virtual Task Copy(GameObject go, List<Task> all)
        {
            var copy = (Task)MemberwiseClone();
            copy.m_GameObject = go;
            copy.m_Running = false;
            all.Add(copy);
            return copy;
        }
    }

    public abstract class Conditional : Task
    {
    }

    public abstract class Action : Task
    {
    }

    // Host's part: the base of Sequence, Selector and Parallel, whose children the host adds as it builds a tree.
    public abstract class Composite : Task
    {
        internal List<Task> m_Children = new List<Task>();
        internal int m_Index;

        public Composite Add(params Task[] children)
        {
            m_Children.AddRange(children);
            return this;
        }

        // The child status that ends the composite early, with that status.
        internal abstract TaskStatus StopOn { get; }

        internal override TaskStatus Run()
        {
            for (; m_Index < m_Children.Count; m_Index++)
            {
                var status = m_Children[m_Index].Tick();
                if (status == TaskStatus.Running)
                    return status;
                if (status == StopOn)
                {
                    m_Index = 0;
                    return status;
                }
            }
            m_Index = 0;
            return StopOn == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }

        internal override void Abort()
        {
            if (m_Running && m_Index < m_Children.Count)
                m_Children[m_Index].Abort();
            m_Index = 0;
            base.Abort();
        }

        internal override Task Copy(GameObject go, List<Task> all)
        {
            var copy = (Composite)base.Copy(go, all);
            copy.m_Index = 0;
            copy.m_Children = m_Children.ConvertAll(c => c.Copy(go, all));
            return copy;
        }
    }

    // Runs its children in order until one fails.
    public class Sequence : Composite
    {
        internal override TaskStatus StopOn
        {
            get { return TaskStatus.Failure; }
        }
    }

    // Runs its children in order until one succeeds.
    public class Selector : Composite
    {
        internal override TaskStatus StopOn
        {
            get { return TaskStatus.Success; }
        }
    }

    // Runs all its children in the same pass: fails as soon as one fails (ending the others), succeeds once all have.
    public class Parallel : Composite
    {
        internal bool[] m_Done;

        internal override TaskStatus StopOn
        {
            get { return TaskStatus.Failure; }
        }

        internal override TaskStatus Run()
        {
            var result = TaskStatus.Success;
            for (int i = 0; i < m_Children.Count; i++)
            {
                if (m_Done[i])
                    continue;
                var status = m_Children[i].Tick();
                if (status == TaskStatus.Failure)
                {
                    StopChildren();
                    return status;
                }
                if (status == TaskStatus.Running)
                    result = status;
                else
                    m_Done[i] = true;
            }
            if (result != TaskStatus.Running)
                Array.Clear(m_Done, 0, m_Done.Length);
            return result;
        }

        internal override void Abort()
        {
            StopChildren();
            base.Abort();
        }

        void StopChildren()
        {
            foreach (var child in m_Children)
                child.Abort();
            Array.Clear(m_Done, 0, m_Done.Length);
        }

        internal override Task Copy(GameObject go, List<Task> all)
        {
            var copy = (Parallel)base.Copy(go, all);
            copy.m_Done = new bool[m_Children.Count];
            return copy;
        }
    }
}

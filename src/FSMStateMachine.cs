// The game's state machine: creates the states its definition lists and keeps one of them active (Type_OR).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace a
{
    public enum FSMStateType
    {
        Type_OR,
    }

    public abstract class FSMStateMachine
    {
        private readonly Dictionary<Type, b.BaseFSMState> states = new Dictionary<Type, b.BaseFSMState>();
        private b.BaseFSMState active;

        public abstract void SetupDefinition(ref FSMStateType out_Type, ref List<Type> out_ValidTransitionTypeList);

        /// <summary>
        /// Creates every listed state and enters the first one.
        /// </summary>
        public void StartSM()
        {
            var type = FSMStateType.Type_OR;
            var list = new List<Type>();
            SetupDefinition(ref type, ref list);
            states.Clear();
            active = null;
            foreach (var t in list)
            {
                var state = (b.BaseFSMState)Activator.CreateInstance(t);
                state.Machine = this;
                states[t] = state;
            }
            if (list.Count > 0)
                DoTransition(list[0], null);
        }

        public void UpdateSM()
        {
            if (active != null)
                active.Update();
        }

        /// <summary>
        /// Exits the active state; args, when given, reach the next state through ReceiveMessage before its Enter.
        /// </summary>
        public void DoTransition(Type type, object[] args)
        {
            var next = states[type];
            if (active != null)
                active.Exit();
            active = next;
            if (args != null)
                next.ReceiveMessage(args);
            next.Enter();
        }

        public bool IsInState(Type type)
        {
            return active != null && active.GetType() == type;
        }

        public void StopSM()
        {
            if (active != null)
            {
                var state = active;
                active = null;
                state.Exit();
            }
        }

        public void PrintActiveStateTree()
        {
            Debug.Log(GetType().Name + " > " + (active != null ? active.GetType().Name : "(none)"));
        }
    }
}

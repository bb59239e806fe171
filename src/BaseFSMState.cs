// Base of the game's states: its machine enters, updates and exits it, and DoTransition asks that machine to switch.
using System;
using System.Collections.Generic;
using a;
using StateMachine;

namespace b
{
    public abstract class BaseFSMState : FSMStateInterface
    {
        internal FSMStateMachine Machine;

        public abstract void Enter();

        public abstract void Update();

        public abstract void Exit();

        public abstract void SetupDefinition(ref FSMStateType out_Type, ref List<Type> out_ValidTransitionTypeList);

        public virtual void ReceiveMessage(object[] msgArray)
        {
        }

        protected void DoTransition(Type type, object[] args = null)
        {
            Machine.DoTransition(type, args);
        }
    }
}

/*
 * Top-level game state machine tied to a garterexGame owner; SetupDefinition marks it Type_OR and
 * registers the menu, select and battle states as its valid transitions.
 */
using System;
using System.Collections.Generic;

public class garterexGameStateMachine : a.FSMStateMachine
{
    private garterexGame owner;

    public garterexGameStateMachine(garterexGame owner)
    {
        this.owner = owner;
    }

    public garterexGame Owner
    {
        get { return owner; }
    }

    public override void SetupDefinition(ref a.FSMStateType out_Type, ref List<Type> out_ValidTransitionTypeList)
    {
        out_Type = a.FSMStateType.Type_OR;
        out_ValidTransitionTypeList.Add(typeof(garterexGameState_Menu));
        out_ValidTransitionTypeList.Add(typeof(garterexGameState_Select));
        out_ValidTransitionTypeList.Add(typeof(garterexGameState_Battle));
    }
}

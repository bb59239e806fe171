/*
 * Conditional that succeeds when the AI's own pawn carries a buff of the kind chosen in Buff,
 * mapping each of the three enum values to one buff class through the pawn's generic HasBuff.
 */
using NaughtyAttributes;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// 检测自己身上是否有buff
/// </summary>
[TaskCategory("garterex")]
public class HasBuff : Conditional
{
    public enum BuffType{Stab,Bow,QKYZ}
    public BuffType Buff;
    
    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
	
    public override TaskStatus OnUpdate()
    {
        bool b;

        // A value added to BuffType without a matching case reaches the default branch and throws
        // instead of failing quietly.
        switch (Buff)
        {
            case BuffType.Stab:
                b = _inputer.Pawn.HasBuff<garterexBuff_Stab>();
                break;
            case BuffType.Bow:
                b = _inputer.Pawn.HasBuff<garterexBuff_Bow>();
                break;
            case BuffType.QKYZ:
                b = _inputer.Pawn.HasBuff<garterexBuff_QKYZ>();
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        return b ? TaskStatus.Success : TaskStatus.Failure;
    }
}

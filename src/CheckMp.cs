/*
 * Conditional that succeeds when the chosen skill's own Check passes: Skill1 when IsUlt is set,
 * otherwise Skill0.
 */
using NaughtyAttributes;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// 检测特殊攻击
/// </summary>
[TaskCategory("garterex")]
public class CheckMp : Conditional
{
    public bool IsUlt;
    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
	
    public override TaskStatus OnUpdate()
    {
        bool b = false;
        if (IsUlt)
        {
            // A missing Skill1 leaves b false, so the ultimate branch fails without calling Check;
            // Skill0 is called with no such test.
            if (_inputer.Pawn.Skill1)
            {
                b = _inputer.Pawn.Skill1.Check();
            }
        }
        else
        {
            b = _inputer.Pawn.Skill0.Check();
        }

        return b ? TaskStatus.Success : TaskStatus.Failure;
    }
}

/*
 * Conditional that compares the pawn's CurrentSt01 with Value01, succeeding on strictly greater or
 * strictly less as CompareType selects.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// st比较
/// </summary>
[TaskCategory("garterex")]
public class CheckSt : Conditional
{
    public enum Compare { Greater, Less}
    public Compare CompareType;
    public float Value01;

    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
	
    public override TaskStatus OnUpdate()
    {
        switch (CompareType)
        {
            case Compare.Greater:
                // Equality fails both modes: with CurrentSt01 at 0.5 and Value01 at 0.5, neither
                // Greater nor Less succeeds.
                return _inputer.Pawn.CurrentSt01 > Value01 ? TaskStatus.Success : TaskStatus.Failure;
            case Compare.Less:
                return _inputer.Pawn.CurrentSt01 < Value01 ? TaskStatus.Success : TaskStatus.Failure;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
}

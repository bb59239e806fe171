/*
 * Conditional that succeeds while the pawn's CurrentTongQian is above zero and fails at zero or
 * below.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckTongQian : Conditional
{
    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
	
    public override TaskStatus OnUpdate()
    {
        return _inputer.Pawn.CurrentTongQian > 0 ? TaskStatus.Success : TaskStatus.Failure;
    }
}

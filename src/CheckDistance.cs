/*
 * Conditional that succeeds when the distance between the AI's pawn and its rival is strictly
 * greater or strictly less than Value, as CompareType selects.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckDistance : Conditional
{
    public enum Compare { Greater, Less}
    public Compare CompareType;
    public float Value;

    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
	
    public override TaskStatus OnUpdate()
    {
        // Assigning the Vector3 difference to a Vector2 drops z, so only the x/y plane counts;
        // pawns 3 units apart with Value 2 pass Greater and fail Less, and an exact tie fails
        // both.
        Vector2 diff = _inputer.Pawn.transform.position - _inputer.Pawn.RivalPawn.transform.position;
        float distance = diff.magnitude;

        switch (CompareType)
        {
            case Compare.Greater:
                return distance > Value ? TaskStatus.Success : TaskStatus.Failure;
            case Compare.Less:
                return distance < Value ? TaskStatus.Success : TaskStatus.Failure;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
}

/*
 * Conditional that compares the vertical gap between the AI's pawn and the battle view's
 * CenterCommander with Value, succeeding on strictly greater or strictly less as CompareType
 * selects.
 */
using NaughtyAttributes;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// Pawn与上帝的距离检测，主要用来检测是否死亡
/// </summary>
[TaskCategory("garterex")]
public class CheckDistanceToGod : Conditional
{
    public enum Compare { Greater, Less }
    public Compare CompareType;
    public float Value;

    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override TaskStatus OnUpdate()
    {
        float godY = garterexGame.Instance.BattleView.CenterCommander.transform.position.y;
        float pawnY = _inputer.Pawn.transform.position.y;
        // Only y counts, so horizontal offset is ignored: CenterCommander at y 5 and the pawn at y
        // -2 give 7, which passes Greater for Value 6; a gap equal to Value fails both modes.
        float distance = Mathf.Abs(godY - pawnY);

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

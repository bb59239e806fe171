/*
 * Conditional that succeeds when the rival pawn is within 1 unit of the weapon HeadSocket
 * horizontally and strictly above it; the weapon angle is not checked.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckLightning : Conditional
{
    private garterexPawnInputer_BtAi _inputer;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override TaskStatus OnUpdate()
    {
        //武器头部与对手x距离小于1米 y方向大于自己  武器角度没什么影响 不代表什么角度都能大招 有时候举手打到机器的边，会自己偏移转过去
        Vector3 rivalV3 = _inputer.Pawn.RivalPawn.transform.position;
        Vector3 headV3 = _inputer.Pawn.Weapon.HeadSocket.transform.position;
        // Both limits are strict: an x gap of exactly 1, or equal heights, fails.
        bool xDisBool = Mathf.Abs(rivalV3.x - headV3.x) < 1;
        bool yDisBool = rivalV3.y > headV3.y;


        return xDisBool && yDisBool ? TaskStatus.Success : TaskStatus.Failure;
    }
}

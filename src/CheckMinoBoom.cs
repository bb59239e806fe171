/*
 * Conditional that succeeds when the rival lies within Angle degrees, 10 by default, of the pawn's
 * own down axis, measured from the pawn's position.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckMinoBoom : Conditional
{
    private garterexPawnInputer_BtAi _inputer;
    public float Angle = 10;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override TaskStatus OnUpdate()
    {
        Vector3 rivalV3 = _inputer.Pawn.RivalPawn.transform.position;
        Vector3 selfPawnV3 = _inputer.Pawn.transform.position;
        // The pawn's local down is used, so when the pawn is rotated the test cone turns with it
        // instead of pointing at world down.
        Vector2 downV2 = -_inputer.Pawn.transform.up;
        Vector2 vRivalAndPawn = rivalV3 - selfPawnV3;
        float angleRead = Vector2.Angle(vRivalAndPawn, downV2);

        bool angleBool = angleRead < Angle;


        return angleBool ? TaskStatus.Success : TaskStatus.Failure;
    }
}

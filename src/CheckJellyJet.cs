/*
 * Conditional that succeeds when the rival pawn is both closer than Distance to the weapon's
 * HeadSocket and within Angle degrees of the weapon's right axis as seen from that socket; both
 * tests are strict.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckJellyJet : Conditional
{
    private garterexPawnInputer_BtAi _inputer;
    public float Angle = 15;
    public float Distance = 1f;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override TaskStatus OnUpdate()
    {
        Vector3 rivalV3 = _inputer.Pawn.RivalPawn.transform.position;
        Vector3 headV3 = _inputer.Pawn.Weapon.HeadSocket.transform.position;
        float distanceTemp = Vector2.Distance(rivalV3, headV3);
        Vector2 vRivalAndHead = rivalV3 - headV3;
        Vector2 headRightV2 = _inputer.Pawn.Weapon.transform.right;

        //武器头部指向对方的夹角
        float angleRead = Vector2.Angle(vRivalAndHead, headRightV2);

        // Vector2.Angle is unsigned, 0 to 180, so a rival 10 degrees to either side of the axis
        // passes the default limit of 15.
        bool angleBool = angleRead < Angle;
        bool distanceBool = distanceTemp < Distance;


        return angleBool && distanceBool ? TaskStatus.Success : TaskStatus.Failure;
    }
}

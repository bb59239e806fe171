/*
 * Conditional that reads the pawn's mp state each update and decides, for the Fuzi skill held in
 * Skill0, whether to send it out (Out) or call it back (Back). The skill is fetched in OnStart, so
 * it is looked up again each time the task starts.
 */
using NaughtyAttributes;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// 大征万暗器不在开战斗，或范围内，且mp是满的，使用大征
/// </summary>
[TaskCategory("garterex")]
public class CheckFuzi : Conditional
{
    public enum CheckFuziType { Out,Back}
    public CheckFuziType Type;
    private garterexPawnInputer_BtAi _inputer;

    private garterexSkill_Fuzi _skillFuzi;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }
    public override void OnStart()
    {
        _skillFuzi = _inputer.Pawn.Skill0 as garterexSkill_Fuzi;
        
    }
    public override TaskStatus OnUpdate()
    {
        bool b = false;
        int mpState;
        float mpValue;
        _inputer.Pawn.GetCurrentMpInfo(out mpState, out mpValue);
        switch (Type)
        {
            case CheckFuziType.Out:
                // While a Fuzi object exists, any mp state of 0 or more passes; without one, only
                // state 1 does.
                if(_skillFuzi.Fuzi)
                {
                    b = mpState >= 0; //强责时mp状态为0
                }
                else
                {
                    b = mpState == 1;
                }
                break;
            case CheckFuziType.Back:
                //在pawn识对pawn 和pawn识对大征之间画2个向量，判断2个向量的角度，如果小于20度且大征距离远后面，则回收
                if (_skillFuzi.Fuzi)
                {
                    Vector2 left = _inputer.Pawn.RivalPawn.transform.position;
                    Vector2 center = _inputer.Pawn.transform.position;
                    Vector2 right = _skillFuzi.Fuzi.transform.position;

                    Vector2 v1 = left - center;
                    Vector2 v2 = right - center;
                    float angle = Vector2.Angle(v1, v2);
                    // Example: rival 2 units to the right of the pawn and Fuzi at (4, 0.2)
                    // relative to it: the angle is about 2.9 degrees and Fuzi is about 2.0 units
                    // farther away, so both tests pass against the limits of 6 degrees and 1.2
                    // units.
                    b = (angle < 6) && (v2.magnitude - v1.magnitude> 1.2f);
                    b = b && (mpState >= 0);
                }
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        return b ? TaskStatus.Success : TaskStatus.Failure;
    }
}

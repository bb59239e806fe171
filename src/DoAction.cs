/*
 * Action that presses the action button of slot 0, or of slot 1 when IsUlt is set, through the AI
 * inputer. OnStart raises both the Down and Stay flags, OnUpdate drops Down after one update and
 * keeps Stay until StayTime has passed, and OnEnd clears both.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// <summary>
/// 应用信号
/// </summary>
[TaskCategory("garterex")]
public class DoAction : Action
{
    public bool IsUlt;
    private garterexPawnInputer_BtAi _inputer;
    private float _startDoingActionTime;
    private int _downCounter;

    public float StayTime = 0.1f;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override void OnStart()
    {
        _startDoingActionTime = TimeScaleTree.GeneralTimeSinceLoad;
        // A count of one lets the first OnUpdate keep Down raised; the second OnUpdate finds zero
        // and clears it, so the press lasts for at least one update before it becomes a plain
        // hold.
        _downCounter = 1;

        _StartDown();
    }

    public override void OnEnd()
    {
        _StopDown();
        _StopStay();
    }

    public override TaskStatus OnUpdate()
    {
        if (_downCounter == 0)
        {
            _StopDown();
        }
        else
        {
            _downCounter --;
        }

        // With the default 0.1 seconds, the first update at least 0.1 seconds after OnStart clears
        // Stay and returns Success; if that is the very first update, Down is still raised and
        // OnEnd clears it.
        if (TimeScaleTree.GeneralTimeSinceLoad - _startDoingActionTime >= StayTime)
        {
            _StopStay();
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Running;
        }
    }

    void _StartDown()
    {
        if (IsUlt)
        {
            _inputer.PendingAction1Down = true;
        }
        else
        {
            _inputer.PendingAction0Down = true;
        }
        _StartStay();
    }

    void _StopDown()
    {
        if (IsUlt)
        {
            _inputer.PendingAction1Down = false;
        }
        else
        {
            _inputer.PendingAction0Down = false;
        }
    }

    void _StartStay()
    {
        if (IsUlt)
        {
            _inputer.PendingAction1Stay = true;
        }
        else
        {
            _inputer.PendingAction0Stay = true;
        }
    }

    void _StopStay()
    {
        if (IsUlt)
        {
            _inputer.PendingAction1Stay = false;
        }
        else
        {
            _inputer.PendingAction0Stay = false;
        }
    }
}

/*
 * Bolt entity behaviour that carries menu-selector input between peers. The controlling peer turns
 * its device into a SelectorCommand each tick, and the owner applies that command to the local
 * selector. After each of the selector's fixed updates, the owner copies the highlighted and ready
 * indices into replicated state, and other peers react to those changes through property
 * callbacks. Timestamps and server frames recorded for Left presses feed only log lines that
 * measure delay.
 */
using Bolt;
using UnityEngine;

/// <summary>
/// inputer 是专门应用给温网的component，服务器读取玩家的Selector输入并发给客户端的Selector,只能在服务器上用
/// </summary>
public class a3boltSelectorNetInputer : EntityBehaviour<ISelectorState>
{
    private garterexSelector _garterexSelector;
    private int _lastJoyStickInputTimeStamp;
    private int _lastJoyStickInputServerFrame;
    private garterexInputDevice _device;

    public override void Attached()
    {
        // Only non-owners register callbacks; the owner writes the state itself through the hook
        // installed in SetSelector.
        if (!entity.isOwner)
        {
            //client use property callback to refresh character info
            state.AddCallback("CurrentIndex", () =>
            {
                // State changes that arrive before SetSelector has supplied a selector are
                // dropped, not queued.
                if (_garterexSelector)
                {
                    _garterexSelector.RefreshIndex(state.CurrentIndex);
                    var _curTimeS = a.Utility.GetTimeStamp();

                    Debug.LogErrorFormat("{0}  callback  {1} - {2} = {3}   {4} - {5} = {6}",
                        BoltNetwork.Frame,
                        _curTimeS, this._lastJoyStickInputTimeStamp, _curTimeS - this._lastJoyStickInputTimeStamp
                        , BoltNetwork.ServerFrame, this._lastJoyStickInputServerFrame, BoltNetwork.ServerFrame - this._lastJoyStickInputServerFrame);
                }
            });

            state.AddCallback("ReadyIndex0", () =>
            {
                if (_garterexSelector)
                {
                    // A value of -1 marks player 0 as not ready, so the selector is told to
                    // cancel; any other value is the confirmed index.
                    if (state.ReadyIndex0 == -1)
                    {
                        _garterexSelector.RefreshCancel(0);
                    }
                    else
                    {
                        _garterexSelector.RefreshConfirm(state.ReadyIndex0, 0);
                    }
                }
            });
            state.AddCallback("ReadyIndex1", () =>
            {
                if (_garterexSelector)
                {
                    if (state.ReadyIndex1 == -1)
                    {
                        _garterexSelector.RefreshCancel(1);
                    }
                    else
                    {
                        _garterexSelector.RefreshConfirm(state.ReadyIndex1, 1);
                    }
                }
            });
        }
    }

    public override void SimulateController()
    {
        // No command is queued until SetDevice has supplied a device.
        if (_device != null)
        {
            var _selectorInput = SelectorCommand.Create();
            _selectorInput.Up = _device.OnUp;
            _selectorInput.Down = _device.OnDown;
            _selectorInput.Left = _device.OnLeft;
            _selectorInput.Right = _device.OnRight;
            _selectorInput.Confirm = _device.OnConfirm;
            _selectorInput.Cancel = _device.OnCancel;
            _selectorInput.TimeStamp = a.Utility.GetTimeStamp();

            // Only Left presses are stamped, which gives the CurrentIndex callback a reference
            // point for its delay log.
            if (_selectorInput.Left)
            {
                _lastJoyStickInputTimeStamp = a.Utility.GetTimeStamp();
                _lastJoyStickInputServerFrame = BoltNetwork.ServerFrame;
            }

            entity.QueueInput(_selectorInput);
        }
    }

    public override void ExecuteCommand(Command command, bool resetState)
    {
        //server read player's selectee input,update to the client selectee
        if (entity.isOwner)
        {
            if (_garterexSelector)
            {
                var data = (SelectorCommand)command;
                _garterexSelector.SetInput(data.Input.Up, data.Input.Down, data.Input.Left, data.Input.Right,
                    data.Input.Confirm, data.Input.Cancel);
                // When the owner does not control the entity, the command came from a remote
                // controller, so its send time is echoed into the result for that controller to
                // compare against.
                if (!entity.hasControl)
                {
                    //在专属服务器有 server控制 selector 只有client才会Execute  client呢 selector 只给client
                    data.Result.TimeStamp = data.Input.TimeStamp;
                }
            }
        }
        else
        {
            // resetState is set when Bolt hands the controller the server's result for a command,
            // so this is where the echoed timestamp comes back; a Left press logs the gap between
            // now and that timestamp.
            if (entity.hasControl && resetState)
            {
                var data = (SelectorCommand)command;
                if (data.Input.Left)
                {
                    var curTimeStamp = global::a.Utility.GetTimeStamp();
                    float diff = curTimeStamp - data.Result.TimeStamp;
                    Debug.Log(diff + "    " + data.Result.TimeStamp + "   ");
                }
            }
            //no update to attached or predicted entities on controller
        }
    }


    public void SetDevice(garterexInputDevice device)
    {
        this._device = device;
    }

    public void SetSelector(garterexSelector selector)
    {
        this._garterexSelector = selector;
        // Only the owner installs the hook, so a single peer writes the state; the assignment
        // replaces any earlier OnFixedUpdateComplete handler on the selector.
        if (entity.isOwner)
        {
            _garterexSelector.OnFixedUpdateComplete = () =>
            {
                if (_garterexSelector.CurrentButton)
                {
                    state.CurrentIndex = _garterexSelector.CurrentButton.Index;
                }
                else
                {
                    // With no highlighted button, the replicated index is -1.
                    state.CurrentIndex = -1;
                }

                state.ReadyIndex0 = _garterexSelector.GetResultIndex0();
                state.ReadyIndex1 = _garterexSelector.GetResultIndex1();
            };
        }
    }
}

using Bolt;
using UnityEngine;


/// <summary>
/// Inputer component,for Server Reading player's Pawn input
/// and send to Client side pawn,only use at server
/// inputer 是专门应用给温网的component，服务器读取玩家的Pawn输入并发给客户端的Pawn,只能在服务器上用
/// </summary>
public class a3boltPawnNetInputer : EntityBehaviour<IPawnState>
{
    /// <summary>
    /// Assigned by SetPawn; until then SimulateController queues nothing and ExecuteCommand applies
    /// nothing.
    /// </summary>
    private garterexPawn _pawn;
    public bool P1OrP2;
    private WeaponRotateDirCalculator _weaponRotateDirCalculator;


    #region callbacks

    /// <summary>
    /// Binds the networked Transform property to this object's transform so Bolt replicates its
    /// position.
    /// </summary>
    public override void Attached()
    {
        state.SetTransforms(this.state.Transform, this.transform);
        _weaponRotateDirCalculator = new WeaponRotateDirCalculator();
    }

    /// <summary>
    /// Runs only on the peer that controls this entity. The pawn check covers control arriving
    /// before SetPawn.
    /// </summary>
    public override void SimulateController()
    {
        if (_pawn) // in case entity has got controlled before selectee is created
        {
            var _pawnInput = PawnCommand.Create();
            // True reads Device0 and false reads Device1. The manager sets true on both, each
            // simulated on its own player's peer.
            var inputDevice = P1OrP2 ? garterexInputDeviceManager.Device0 : garterexInputDeviceManager.Device1;
            var weaponDir = _weaponRotateDirCalculator.Update(_pawn, inputDevice);
            _pawnInput.PendingWeaponRotateDir = weaponDir;
            _pawnInput.PendingWeaponJoystick = inputDevice.Stick;
            _pawnInput.PendingAction0Down = inputDevice.OnConfirm;
            _pawnInput.PendingAction0Stay = inputDevice.OnConfirmStay;
            _pawnInput.PendingAction1Down = inputDevice.OnCancel;
            _pawnInput.PendingAction1Stay = inputDevice.OnCancelStay;
            entity.QueueInput(_pawnInput);
        }
    }

    /// <summary>
    /// Only the owner applies commands to the pawn. Other peers run no prediction here.
    /// </summary>
    public override void ExecuteCommand(Command command, bool resetState)
    {
        //server read player's pawn input,update to the client pawn
        if (entity.isOwner)

        {
            var data = (PawnCommand)command;

            if (this._pawn)

            {
                this._pawn.SetInput(data.Input.PendingWeaponRotateDir,
                    data.Input.PendingWeaponJoystick, 
                    data.Input.PendingAction0Down,
                    data.Input.PendingAction0Stay, 
                    data.Input.PendingAction1Down,
                    data.Input.PendingAction1Stay);
            }
        }
    }

    #endregion


    public void SetPawn(garterexPawn pawn)
    {
        this._pawn = pawn;
    }
}

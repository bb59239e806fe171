/*
 * Wraps Rewired players 0 and 1 as two input devices that game code reads through the static
 * Device0 and Device1. Those properties need this component's Awake to have run first. Each device
 * turns Rewired actions into menu-style queries: the press properties report the frame of a press,
 * the Stay ones report a held button, and Stick gives the raw 2D axis. The static helpers check
 * any keyboard key or joystick button for all players.
 */
using UnityEngine;
using Rewired;

public class garterexInputDeviceManager : MonoBehaviour
{
    private static garterexInputDeviceManager instance;

    private garterexInputDevice _p1;
    private garterexInputDevice _p2;

    public static garterexInputDevice Device0
    {
        get { return instance._p1; }
    }

    public static garterexInputDevice Device1
    {
        get { return instance._p2; }
    }

    void Awake()
    {
        instance = this;
        _p1 = new garterexInputDevice(0);
        _p2 = new garterexInputDevice(1);
    }

    /// <summary>
    /// Toggles every controller assigned to either player; controllers of other players are
    /// untouched.
    /// </summary>
    public static void SetEnable(bool set)
    {
        instance._p1.SetEnable(set);
        instance._p2.SetEnable(set);
    }

    public static bool AnyKeyboardButtonDown()
    {
        return ReInput.controllers.Keyboard.GetAnyButtonDown();
    }

    public static bool AnyJoystickButtonDown()
    {
        bool result = false;
        // Stops at the first joystick with a button pressed this frame; with no joysticks the
        // result stays false.
        foreach (var joystick in ReInput.controllers.Joysticks)
        {
            if (joystick.GetAnyButtonDown())
            {
                result = true;
                break;
            }
        }
        return result;
    }
}

public class garterexInputDevice
{


    private Player player;

    public garterexInputDevice(int id)
    {
        player = ReInput.players.GetPlayer(id);
    }

    public void SetEnable(bool set)
    {
        foreach (var controller in player.controllers.Controllers)
        {
            controller.enabled = set;
        }
    }

    public int Id
    {
        get { return player.id; }
    }

    /// <summary>
    /// Horizontal and Vertical each carry two directions: the positive side is right and up, the
    /// negative side left and down.
    /// </summary>
    public bool OnLeft
    {
        get { return player.GetNegativeButtonDown("Horizontal"); }
    }

    public bool OnRight
    {
        get { return player.GetButtonDown("Horizontal"); }
    }

    public bool OnUp
    {
        get { return player.GetButtonDown("Vertical"); }
    }

    public bool OnDown
    {
        get { return player.GetNegativeButtonDown("Vertical"); }
    }

    public bool AnyDirection
    {
        get { return OnUp || OnDown || OnLeft || OnRight; }
    }

    public bool OnConfirm
    {
        get { return player.GetButtonDown("Confirm"); }
    }

    public bool OnConfirmStay
    {
        get { return player.GetButton("Confirm"); }
    }

    public bool OnCancel
    {
        get { return player.GetButtonDown("Cancel"); }
    }

    public bool OnCancelStay
    {
        get { return player.GetButton("Cancel"); }
    }

    public Vector2 Stick
    {
        get { return player.GetAxis2D("Horizontal", "Vertical"); }
    }

    public bool OnCommand
    {
        get { return player.GetButtonDown("Command");}
    }

    public bool AnyButtonDown
    {
        get { return player.GetAnyButtonDown(); }
    }

    /// <summary>
    /// True on a frame with any direction press or any button press for this player.
    /// </summary>
    public bool Any
    {
        get { return AnyDirection || AnyButtonDown; }
    }
}

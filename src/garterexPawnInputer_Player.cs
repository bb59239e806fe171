/*
 * Drives a pawn from one input device. Each frame, unless general time is scaled below 1, it turns
 * the device state into a weapon rotation direction and passes it to the pawn along with the stick
 * and the confirm and cancel buttons. Create binds the device, and SetPawn binds the pawn and
 * replaces its HUD cursor.
 */
using UnityEngine;

public class garterexPawnInputer_Player : MonoBehaviour
{
    garterexInputDevice Device;

    garterexPawn pawn;

    public garterexPawn Pawn
    {
        get { return pawn; }
    }

    WeaponRotateDirCalculator Calculator;

    garterexHUDCursor Cursor;

    Vector2 LastRefValue;

    float MoveCursorAlpha;

    public static garterexPawnInputer_Player Create(garterexInputDevice device)
    {
        var go = new GameObject("PawnInputer device"+device.Id);
        var com = go.AddComponent<garterexPawnInputer_Player>();

        com.Device = device;

        return com;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        Calculator = new WeaponRotateDirCalculator();
    }

    void Update()
    {
        // Any scale below 1, slow motion included, skips input for the frame.
        if (TimeScaleTree.GeneralScale < 1) // pause
        {
            return;
        }

        var dir = Calculator.Update(pawn, Device);

        // Confirm drives action 0 and cancel drives action 1.
        pawn.SetInput(dir, Device.Stick, Device.OnConfirm, Device.OnConfirmStay, Device.OnCancel, Device.OnCancelStay);
    }


    void OnDestroy()
    {
        if (Cursor)
        {
            Destroy(Cursor.gameObject);
        }

        // Clearing the input keeps the pawn from acting on the last held buttons.
        if (Pawn != null)
        {
            Pawn.SetInput(0, Vector2.zero, false, false, false, false);
        }
    }

    public void SetPawn(garterexPawn pawn)
    {
        this.pawn = pawn;

        if (Cursor)
        {
            Destroy(Cursor.gameObject);
        }

        Cursor = garterexHUDManager.Instance.CreateCursor(this.pawn);
    }
}

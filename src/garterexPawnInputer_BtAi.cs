/*
 * Drives a pawn from a Behavior Designer tree. Update forwards the public Pending fields to the
 * pawn every frame, and once the pawn dies the inputer deactivates itself. SetAI adds the tree
 * component and loads its external behavior, and SetPawn binds the pawn, can create a HUD cursor
 * and reactivates the object. When the inputer is destroyed, it clears the pawn's input and
 * removes the cursor and the tree.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Serialization;

public class garterexPawnInputer_BtAi:MonoBehaviour
{
    BehaviorTree BtAi;

    garterexPawn pawn;

    public garterexPawn Pawn
    {
        get { return pawn; }
    }

    public bool P1OrP2;

    public int PendingWeaponRotateDir;
    public Vector2 PendingWeaponJoystick;
    public bool PendingAction0Down;
    public bool PendingAction0Stay;
    public bool PendingAction1Down;
    public bool PendingAction1Stay;

    garterexHUDCursor Cursor;
    Vector2 LastRefValue;
    float MoveCursorAlpha;

    public static garterexPawnInputer_BtAi Create()
    {
        var go = new GameObject("PawnInputer BtAi");

        return go.AddComponent<garterexPawnInputer_BtAi>();
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    void Start()
    {

    }

    void Update()
    {
        // SetPawn must run before the first Update; a dead pawn deactivates this object until
        // SetPawn turns it back on.
        if(!Pawn.Alive)
        {
            gameObject.SetActive(false);
            return;
        }

        pawn.SetInput(PendingWeaponRotateDir,PendingWeaponJoystick,PendingAction0Down,PendingAction0Stay,PendingAction1Down,PendingAction1Stay);
    }

    void OnDestroy()
    {
        if (Cursor)
        {
            Destroy(Cursor.gameObject);
        }
        if (Pawn != null)
        {
            // Zeroing the input on destruction keeps the pawn from going on with its last held
            // actions.
            Pawn.SetInput(0, Vector2.zero, false, false, false, false);
        }

        if (BtAi)
        {
            Destroy(BtAi);
        }
    }

    public void SetAI(int playerIndex)
    {
        if(!BtAi)
        {
            BtAi = gameObject.AddComponent<BehaviorTree>();
        }

        // The tree is taken from the player pawn pack at playerIndex, not from an NPC pack.
        BtAi.ExternalBehavior = garterexPawnManager.Instance.PlayerPawnPackArr[playerIndex].Config.Bt;
    }

    public void SetPawn(garterexPawn pawn, bool setCursor = true)
    {
        this.pawn = pawn;

        if(Cursor)
        {
            Destroy(Cursor.gameObject);
        }

        if (setCursor)
        {
            // Passing setCursor false leaves the pawn without a HUD cursor, since any old cursor
            // was already destroyed above.
            Cursor = garterexHUDManager.Instance.CreateCursor(this.pawn);
        }

        gameObject.SetActive(true);
    }
}

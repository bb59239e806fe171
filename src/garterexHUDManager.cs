/*
 * Holds HUD panel references and exposes the instance set in Awake. CreateCursor builds a cursor
 * per pawn, binding the pawn before the cursor's Start runs and placing it under this object.
 */
using UnityEngine;

public class garterexHUDManager : MonoBehaviour
{

    public a3HUDLoading Loading;
    public garterexDeviceSetupPanel DeviceSetupPanel;
    public garterexPausePanel PausePanel;
    public GameObject CursorPrefab;
    public static garterexHUDManager Instance { get { return instance; } }
    private static garterexHUDManager instance;
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
    }

    void LateUpdate()
    {

    }


    public garterexHUDCursor CreateCursor(garterexPawn pawn)
    {
        var cursor = Instantiate(CursorPrefab).GetComponent<garterexHUDCursor>();
        cursor.SetPawn(pawn);
        cursor.transform.SetParent(transform);
        return cursor;
    }
}

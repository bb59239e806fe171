/*
 * Runs the top-level game flow as a scene singleton. Awake fixes a 1280x720 window at 60 fps,
 * publishes Instance and caches the menu, select and battle views. Start hides all three and
 * starts the state machine, which Update then ticks every frame. Update also opens the pause panel
 * on a command from either input device, freezing gameplay time until the panel's callback
 * restores it. The state queries forward to the machine.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class garterexGame : MonoBehaviour
{
    public enum ModeType
    {
        SingleChooseRival,
        Two,
        Watch,
        Server,
        Client,
        SingleRandomRival03,
    }

    public Transform Menu;
    public Transform Select;
    public Transform Battle;
    public garterexGame_MenuView MenuView => menuView;
    public garterexGame_SelectView SelectView => selectView;
    public garterexGame_BattleView BattleView => battleView;
    public SpriteRenderer MaskRenderer;
    public Color MaskRendererColor = new Color(0.45f, 0.45f, 0.45f);
    private garterexGame_MenuView menuView;
    private garterexGame_SelectView selectView;
    private garterexGame_BattleView battleView;

    public static garterexGame Instance => instance;
    private static garterexGame instance;

    public int CompleteBattleCount;

    public ModeType CurrentModeType;
    [NonSerialized]
    public garterexInputDevice MenuConfirmDevice;
    public bool TenosynovitisMode;
    private garterexGameStateMachine stateMachine;

    private void Awake()
    {
        Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
        Application.targetFrameRate = 60;
        // Set in Awake so other objects can read Instance from their own Start.
        instance = this;
        this.menuView = this.Menu.GetComponent<garterexGame_MenuView>();
        this.selectView = this.Select.GetComponent<garterexGame_SelectView>();
        this.battleView = this.Battle.GetComponent<garterexGame_BattleView>();
    }

    private void Start()
    {
        // Every view starts hidden before the state machine starts.
        this.Menu.gameObject.SetActive(false);
        this.Select.gameObject.SetActive(false);
        this.Battle.gameObject.SetActive(false);
        this.stateMachine = new garterexGameStateMachine(this);
        this.stateMachine.StartSM();
    }

    private void Update()
    {
        this.stateMachine.UpdateSM();
        
        // Checked only while the pause panel is hidden, so a command during pause does not reopen
        // it.
        if (!garterexHUDManager.Instance.PausePanel.gameObject.activeSelf)
        {
            if(garterexInputDeviceManager.Device0.OnCommand || garterexInputDeviceManager.Device1.OnCommand)
            {
                // A valve of 0 halts the gameplay time branch; the callback passed to Show sets it
                // back to 1.
                TimeScaleTree.Instance.GamePlay.ValveScale01 = 0;
                
                garterexHUDManager.Instance.PausePanel.Show(() =>
                {
                    TimeScaleTree.Instance.GamePlay.ValveScale01 = 1;
                });
            }
        }
    }
    
    [ContextMenu("LogState")]
    private void LogState()
    {
        this.stateMachine.PrintActiveStateTree();
    }

    private void OnDestroy()
    {
        // Stopping the machine during teardown can throw; the exception is logged so destruction
        // continues.
        try
        {
            if (this.stateMachine != null)
            {
                this.stateMachine.StopSM();
                this.stateMachine = null;
            }
        }
        catch (Exception e)
        {
            Debug.Log("garterexGame destroyed exception : " + e);
        }
    }

    public bool IsInBattleState()
    {
        return this.stateMachine.IsInState(typeof(garterexGameState_Battle));
    }
    
    public bool IsInMenuState()
    {
        return this.stateMachine.IsInState(typeof(garterexGameState_Menu));
    }

    public bool IsInSelectState()
    {
        return this.stateMachine.IsInState(typeof(garterexGameState_Select));
    }
}

using UnityEngine;

/// <summary>
/// Has no behaviour of its own and is only referenced from garterexHUDManager.
/// </summary>
public class garterexDeviceSetupPanel : MonoBehaviour {

}

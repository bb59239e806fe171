using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ShowDebugInfo is a plain flag with no effect in Update.
/// </summary>
public class a3DebugPanel : MonoBehaviour
{
    garterexFixResolutionCanvas a1c;

    public bool ShowDebugInfo;
    private void Awake()
    {
        a1c = FindObjectOfType<garterexFixResolutionCanvas>();
    }

    

    void Update()
    {
        
    }
}

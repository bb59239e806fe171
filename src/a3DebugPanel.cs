/*
 * Holds a debug-info toggle and finds the scene's garterexFixResolutionCanvas on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class a3DebugPanel : MonoBehaviour
{
    garterexFixResolutionCanvas fixResolutionCanvas;

    public bool ShowDebugInfo;
    private void Awake()
    {
        fixResolutionCanvas = FindObjectOfType<garterexFixResolutionCanvas>();
    }

    

    void Update()
    {
        
    }
}

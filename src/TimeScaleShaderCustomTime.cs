using UnityEngine;

public class TimeScaleShaderCustomTime : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
        // Shaders that read _CustomTime freeze and slow with game time instead of following
        // Unity's _Time.
        Shader.SetGlobalFloat("_CustomTime", TimeScaleTree.GeneralTimeSinceLoad);
    }
}

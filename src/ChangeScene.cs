using System;
using UnityEngine;

public class ChangeScene : MonoBehaviour
{

	//Changes the current scene to the one passed by parameter.
	public void GoToScene(String sceneName)
	{
		// sceneName must match a scene added to the build, or nothing loads.
		Application.LoadLevel(sceneName);
	}

}

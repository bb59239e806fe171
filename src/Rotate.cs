using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 m_RotationSpeed;
	
	// Update is called once per frame
	private void Update () {
		
		// Euler degrees per unit of TimeScaleTree.GeneralDeltaTime, not Time.deltaTime.
		transform.Rotate(m_RotationSpeed * TimeScaleTree.GeneralDeltaTime);
	}
}

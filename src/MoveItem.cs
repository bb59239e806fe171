using UnityEngine;

public class MoveItem : MonoBehaviour
{
	/// <summary>
	/// Units per second; for example (2,0) moves about 0.033 per frame at 60 fps.
	/// </summary>
	public Vector2 m_Speed;
	
	// Update is called once per frame
	private void Update ()
    {
		// The Vector2 cast drops z, so z is reset to 0 every frame.
		transform.position = (Vector2)transform.position + m_Speed * Time.deltaTime;
    }
}

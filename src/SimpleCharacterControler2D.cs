/*
 * Pushes the attached Rigidbody2D with the arrow keys, adding force along an axis only while the
 * speed in that direction stays within the set limit.
 */
using UnityEngine;

public class SimpleCharacterControler2D : MonoBehaviour {

	private Rigidbody2D m_Rigidbody;
	public float m_Force;
	public float m_MaxVelocityToBoost;

	void Awake () {

		m_Rigidbody = GetComponent<Rigidbody2D>();
		// Needs a Rigidbody2D on the same object, and the body starts moving at (5, 5).
		m_Rigidbody.velocity = new Vector2(5,5);
	}
	
	

	// Update is called once per frame
	void Update () {

		// Each check caps pushing in one direction only: with a limit of 10 and a velocity.x of
		// 12, Right adds nothing but Left still pushes.
		if (m_Rigidbody.velocity.x <= m_MaxVelocityToBoost && Input.GetKey(KeyCode.RightArrow))
		{
			m_Rigidbody.AddForce(new Vector2(m_Force, 0));
		}

		if (m_Rigidbody.velocity.x >= -m_MaxVelocityToBoost && Input.GetKey(KeyCode.LeftArrow))
		{
			m_Rigidbody.AddForce(new Vector2(-m_Force, 0));
		}
		
		if (m_Rigidbody.velocity.y <= m_MaxVelocityToBoost && Input.GetKey(KeyCode.UpArrow))
		{
			m_Rigidbody.AddForce(new Vector2(0,m_Force));
		}
		
		if (m_Rigidbody.velocity.y >= -m_MaxVelocityToBoost && Input.GetKey(KeyCode.DownArrow))
		{
			m_Rigidbody.AddForce(new Vector2(0,-m_Force));
		}
	}
}

/*
 * Each frame, pressing the enable key (Space by default) turns the assigned sprite trail on, and
 * the disable key (Escape by default) turns it off.
 */
using JulienFoucher;
using UnityEngine;

public class EnableTrailOnKeyDown : MonoBehaviour
{
	public SpriteTrail m_Trail;
	public KeyCode m_EnableKey = KeyCode.Space;
	public KeyCode m_DisableKey = KeyCode.Escape;
	
	private void Update()
	{
		if (Input.GetKeyDown(m_EnableKey))
		{
			m_Trail.EnableTrail();
		}

		if (Input.GetKeyDown(m_DisableKey))
		{
			m_Trail.DisableTrail();
		}
	}
}

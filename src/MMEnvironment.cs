/*
 * Moves three layers of scenery sideways by a scroll velocity, each at its own speed. It also
 * moves elements from one end of a layer to the other so the layer seems endless. Each list stays
 * in left-to-right order, and Start measures the spacing at which recycled elements are placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MMEnvironment : MonoBehaviour 
{
	//	This Are All Manually Sorted By The Tool
	public List<Transform> m_farEnv;
	public List<Transform> m_middleEnv;
	public List<Transform> m_frontEnv;

	/// <summary>
	/// Per-layer multipliers on the scaled velocity.
	/// </summary>
	public float m_fFarSpeed;
	public float m_fMiddleSpeed;
	public float m_fFrontSpeed;

	float m_fFarDistance;
	float m_fMiddleDistance;
	float m_fFrontDistance;

	private void Start () 
	{
		// Each list needs at least two elements; their x gap is the fixed spacing.
		m_fFarDistance = m_farEnv [1].position.x - m_farEnv [0].position.x;
		m_fMiddleDistance = m_middleEnv [1].position.x - m_middleEnv [0].position.x;
		m_fFrontDistance = m_frontEnv [1].position.x - m_frontEnv [0].position.x;
	}

	public void OnScroll(float fVelocity)
	{
		// The shift is per call, not per second: velocity 500 with speed 2 moves a layer 1 unit.
		fVelocity *= 0.001f;
		// The far layer's count bounds all three lists, so the middle and front lists need at
		// least as many elements.
		for(int i = 0; i < m_farEnv.Count; i++)
		{
			Vector3 pos = m_farEnv [i].position;
			pos.x += fVelocity * m_fFarSpeed;
			m_farEnv [i].position = pos;

			pos = m_middleEnv [i].position;
			pos.x += fVelocity * m_fMiddleSpeed;
			m_middleEnv[i].position = pos;

			pos = m_frontEnv [i].position;
			pos.x += fVelocity * m_fFrontSpeed;
			m_frontEnv [i].position = pos;
		}

		//	Recyle Far Env
		if(m_farEnv[0].position.x > 0)
		{
			Debug.Log ("ADDD AT Start");
			Vector2 pos = m_farEnv [0].position;
			m_farEnv.Insert (0, m_farEnv [m_farEnv.Count - 1]);
			m_farEnv.RemoveAt (m_farEnv.Count - 1);
			pos.x -= m_fFarDistance;
			m_farEnv [0].position = pos;
		}
		else if(m_farEnv[m_farEnv.Count - 1].position.x < 0)
		{
			Debug.Log ("ADDD AT FINAL");
			Vector2 pos = m_farEnv [m_farEnv.Count - 1].position;
			m_farEnv.Add (m_farEnv [0]);
			m_farEnv.RemoveAt (0);
			pos.x += m_fFarDistance;
			m_farEnv [m_farEnv.Count - 1].position = pos;
		}

		//	Recyle Middle Env
		if(m_middleEnv[0].position.x > 0)
		{
			Debug.Log ("ADDD AT Start");
			Vector2 pos = m_middleEnv [0].position;
			m_middleEnv.Insert (0, m_middleEnv [m_middleEnv.Count - 1]);
			m_middleEnv.RemoveAt (m_middleEnv.Count - 1);
			pos.x -= m_fMiddleDistance;
			m_middleEnv [0].position = pos;
		}
		else if(m_middleEnv[m_middleEnv.Count - 1].position.x < 0)
		{
			Debug.Log ("ADDD AT FINAL");
			Vector2 pos = m_middleEnv [m_middleEnv.Count - 1].position;
			m_middleEnv.Add (m_middleEnv [0]);
			m_middleEnv.RemoveAt (0);
			pos.x += m_fMiddleDistance;
			m_middleEnv [m_middleEnv.Count - 1].position = pos;
		}

		//	Recycle Front Env
		if(m_frontEnv[0].position.x > 0)
		{
			Debug.Log ("ADDD AT Start");
			Vector2 pos = m_frontEnv [0].position;
			m_frontEnv.Insert (0, m_frontEnv [m_frontEnv.Count - 1]);
			m_frontEnv.RemoveAt (m_frontEnv.Count - 1);
			pos.x -= m_fFrontDistance;
			m_frontEnv [0].position = pos;
		}
		else if(m_frontEnv[m_frontEnv.Count - 1].position.x < 0)
		{
			Debug.Log ("ADDD AT FINAL");
			Vector2 pos = m_frontEnv [m_frontEnv.Count - 1].position;
			m_frontEnv.Add (m_frontEnv [0]);
			m_frontEnv.RemoveAt (0);
			pos.x += m_fFrontDistance;
			m_frontEnv [m_frontEnv.Count - 1].position = pos;
		}
	}
}

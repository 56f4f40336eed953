/*
 * Pans the camera horizontally from its current x to m_fPanXCamera after a short wait, shifting
 * the environment by the same step each frame and calling back when done. StartPanToLevel stores
 * the start x and callback and enters the wait state; Update then moves from waiting to panning to
 * idle.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour 
{
	//Delegate!
	public delegate void OnPanAnimFinished();

	//Privates
	OnPanAnimFinished m_onPanFinishedDel = null;

	//publics
	public float m_fPanXCamera;
	public float m_fPanTime;
	enum eCameraState : int
	{
		eIdle,
		eWaitPanning,
		ePanning
	};

	eCameraState m_eCameraState = eCameraState.eIdle;
	float m_fTimer = 0.0f;
	float m_fStartXPos = 0.0f;
	/// <summary>
	/// Seconds spent in eWaitPanning before the pan begins.
	/// </summary>
	readonly float c_fWaitPanTime = 0.2f;

	public void StartPanToLevel(OnPanAnimFinished del)
	{
		m_eCameraState = eCameraState.eWaitPanning;
		m_fStartXPos = this.transform.position.x;
		m_fTimer = 0;
		m_onPanFinishedDel = del;
	}
	// Update is called once per frame
	void Update () 
	{
		switch(m_eCameraState)
		{
			case eCameraState.eWaitPanning:
			{
				m_fTimer += Time.deltaTime;
				if(m_fTimer >= c_fWaitPanTime)
				{
					m_fTimer = 0;
					m_eCameraState = eCameraState.ePanning;
				}
			}
			break;
			case eCameraState.ePanning:
			{
				m_fTimer += Time.deltaTime;

				// Lerp clamps t to 0..1, so with m_fPanTime 1 and a timer of 0.5 the camera sits
				// halfway between start and target.
				float fNewXPos = Mathf.Lerp(m_fStartXPos, m_fPanXCamera, m_fTimer/m_fPanTime);

				if(m_fTimer >= m_fPanTime)
				{
					fNewXPos = m_fPanXCamera;
					m_eCameraState = eCameraState.eIdle;
					// Runs the delegate given to StartPanToLevel once, on the frame the pan
					// completes; a null delegate would throw here.
					m_onPanFinishedDel();
				}
				// Passes old x minus new x, read before the transform moves on the next line, so
				// the environment gets this frame's step.
				GameConfigurator.s_gameConfig.m_environmentManager.OnUpdateCameraPosition(this.transform.position.x-fNewXPos);
				this.gameObject.transform.position = new Vector3(fNewXPos ,this.transform.position.y, this.transform.position.z);
			}
			break;
		}
	}
}

/*
 * Places a marker on the map and either animates it from the previous level point to the current
 * one or drops it in place, then blinks its hat image. GoToPosition picks the path; Update runs
 * the wait, move and flash states and tells the game manager when a move ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMPlayerIndicator : MonoBehaviour 
{
	enum eState
	{
		eWaitGoToStart = 0,
		eFlashState,
		eGoToState
	}

	public Image m_hat;

	/// <summary>
	/// Shared by all states; each state change in Update resets it.
	/// </summary>
	float m_fTimer;
	eState m_eState;

	Vector2 m_targetPosition;
	Vector2 m_startPosition;
	RectTransform m_rectTransform;

	/// <summary>
	/// Both the pause before moving and the move itself last this long.
	/// </summary>
	public readonly float c_moveTime = 0.5f;
	readonly float c_fFlashTimeFreq = 0.25f;

	private void Awake()
	{
		m_rectTransform = GetComponent<RectTransform> ();
		m_fTimer = 0;
	}

	public void GoToPosition(Vector2 prevPos, Vector2 pos)
	{
		if (GameManager.s_gameManager.ShouldMovePlayerIndicator ())
		{
			m_targetPosition = pos;
			m_startPosition = m_rectTransform.anchoredPosition = prevPos;
			m_eState = eState.eWaitGoToStart;
		}
		else
		{
			m_rectTransform.anchoredPosition = pos;
			m_eState = eState.eFlashState;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch (m_eState)
		{
		case eState.eFlashState:
			m_fTimer += Time.deltaTime;
			if(m_fTimer >= c_fFlashTimeFreq)
			{
				m_fTimer = 0;
				// Toggling every 0.25 s gives a full on-off blink of 0.5 s.
				m_hat.enabled = !m_hat.enabled;
			}
			break;

		case eState.eWaitGoToStart:
			m_fTimer += Time.deltaTime;
			if(m_fTimer >= c_moveTime)
			{
				m_fTimer = 0;
				m_eState = eState.eGoToState;
			}
			break;

		case eState.eGoToState:
			m_fTimer += Time.deltaTime;
			// Lerp clamps t at 1, and the snap below makes the end position exact.
			m_rectTransform.anchoredPosition = Vector2.Lerp (m_startPosition, m_targetPosition, m_fTimer / c_moveTime);
			if(m_fTimer >= c_moveTime)
			{
				m_rectTransform.anchoredPosition = m_targetPosition;
				m_fTimer = 0;
				m_eState = eState.eFlashState;
				GameManager.s_gameManager.OnPlayerFinishedMovement ();
			}
			break;

		default:
			break;
		}
	}
}

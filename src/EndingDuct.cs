/*
 * Shows or hides an end duct and drives its bAnimate animator flag.
 */
using UnityEngine;

public class EndingDuct : MonoBehaviour {
	public Animator m_animator;

	public void OnActivate(bool bPartOfLevel = true)
	{
		this.gameObject.SetActive (bPartOfLevel);
	}

	public void StartPressureAnim()
	{
		m_animator.SetBool ("bAnimate", true);
	}

	public void StopPressureAnim()
	{
		m_animator.SetBool ("bAnimate", false);
	}

	public void DeactivateDuct()
	{
		this.gameObject.SetActive (false);
	}

	public bool IsPartOfPath()
	{
		// Reads back the active state set by OnActivate or DeactivateDuct; also false if this
		// component is disabled.
		return this.isActiveAndEnabled;
	}

}

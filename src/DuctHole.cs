/*
 * Gives a duct hole a random sprite on Awake, then plays its hide animation through the bHide
 * animator flag and deactivates it.
 */
using UnityEngine;

public class DuctHole : MonoBehaviour {
	public GameObject m_downLight;

	Animator m_animator;

	void Awake()
	{
		m_animator=GetComponent<Animator> ();

		SpriteRenderer sprite=this.GetComponent<SpriteRenderer> ();
		// Random.Range with ints excludes the upper bound, so every sprite index can come up; an
		// empty m_holeSprites array would throw here.
		sprite.sprite = GameConfigurator.s_gameConfig.m_holeSprites [Random.Range (0, GameConfigurator.s_gameConfig.m_holeSprites.Length)];
	}

	public void HideDownLight()
	{
		m_downLight.SetActive (false);
	}

	public void StartDissapearHole()
	{
		m_animator.SetBool ("bHide", true);
	}

	public void HideHole()
	{
		this.gameObject.SetActive (false);
	}
}

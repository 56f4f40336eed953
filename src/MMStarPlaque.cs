/*
 * Shows up to three earned stars over their slots, or a hard-level marker instead. OnInitialize
 * and ShowHardIndicator each hide the other's images.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMStarPlaque : MonoBehaviour 
{
	public Image m_hardImg;
	public Image[] m_stars = new Image[3];
	public Image[] m_slot = new Image[3];

	public void OnInitialize(int nEnabledStars)
	{
		// Two stars shows all three slots and stars 0 and 1, hiding star 2; zero or less hides the
		// whole plaque. m_slot must be at least as long as m_stars.
		if(nEnabledStars > 0)
		{
			for (int i = 0; i < m_stars.Length; i++) 
			{
				m_slot [i].gameObject.SetActive (true);
				if (i >= nEnabledStars) 
				{
					m_stars [i].gameObject.SetActive (false);
				}
				else
				{
					m_stars [i].gameObject.SetActive (true);
				}
			}
		}
		else
		{
			gameObject.SetActive (false);
		}

		m_hardImg.gameObject.SetActive (false);
	}

	public void ShowHardIndicator()
	{
		gameObject.SetActive (true);
		for (int i = 0; i < m_stars.Length; i++) 
		{
			m_stars [i].gameObject.SetActive (false);
			m_slot[i].gameObject.SetActive (false);
		}

		m_hardImg.gameObject.SetActive (true);
	}
}

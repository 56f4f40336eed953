/*
 * Drives the star plaque on the result screen. OnInitialize hides the stars, and OnWon or OnFailed
 * swap both chains and the plaque to the win or lose art. The ShowStars coroutine reveals the
 * earned stars and then raises the static finished callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDStarsPlaque : MonoBehaviour
{
	public Image   m_starPlaque;
	public HUDStar[] m_star;
	public HUDScoreChain m_scoreChainLeft;
	public HUDScoreChain m_scoreChainRight;

	//##### LOSE#####
	public Sprite m_chainLoseFront;
	public Sprite m_chainLoseRot;
	public Sprite m_losePlaque;

	//##### WIN#####
	public Sprite m_chainWinFront;
	public Sprite m_chainWinRot;
	public Sprite m_winPlaque;

	public delegate void OnStarsAnimFinished();
	public static OnStarsAnimFinished s_onStarsAnimFinished;

	public void OnInitialize()
	{
		foreach(HUDStar star in m_star)
		{
			star.gameObject.SetActive(false);
		}
	}

	public void OnWon()
	{
		m_scoreChainLeft.OnChangeChainSprite(m_chainWinFront, m_chainWinRot);
		m_scoreChainRight.OnChangeChainSprite(m_chainWinFront, m_chainWinRot);
		m_starPlaque.sprite = m_winPlaque;
	}

	public void OnFailed()
	{
		m_scoreChainLeft.OnChangeChainSprite(m_chainLoseFront, m_chainLoseRot);
		m_scoreChainRight.OnChangeChainSprite(m_chainLoseFront, m_chainLoseRot);
		m_starPlaque.sprite = m_losePlaque;
	}

	public void OnHide()
	{
	
	}

	public System.Collections.IEnumerator ShowStars(int nEarnedStars)
	{
		// Stars appear one by one, 0.2 seconds apart, with no wait after the last, so three stars
		// take 0.4 seconds. nEarnedStars must not exceed the length of m_star.
		for(int i = 0; i < nEarnedStars; i++)
		{
			m_star[i].gameObject.SetActive(true);
			SoundManager.s_soundManager.PlayStarSound();

			if(i < (nEarnedStars - 1))
			{
				yield return new WaitForSeconds(0.2F);
			}
		}
		// This also runs at once when no star was earned.
		s_onStarsAnimFinished();
	}

}

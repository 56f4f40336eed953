/*
 * A gate duct showing earned against required stars, a red or green beacon and beam, and a buy
 * button while the gate is locked. SetGatinginfo sets the display and stores the gate number that
 * BuyGate later purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMGateDuct : MMDuct 
{
	public Sprite m_greenSprite;
	public Image m_light;
	public Sprite m_redSprite;
	public Image m_beacon;
	public Text m_gatingNo;
	public MMBuyGateButton m_buyGate;
	public Animator m_beamAnimator;	

	/// <summary>
	/// Set only when the gate is locked and save data allows buying, the only case in which BuyGate
	/// is handed to the button.
	/// </summary>
	int m_nGateNo;

	public void SetGatinginfo(int nEarnedStars, int nRequired, bool bIsUnlocked, int nGateNo)
	{
		m_gatingNo.text = nEarnedStars + "/" + nRequired;
		m_buyGate.Initialize (SaveData.SaveDataController.GetGatePrice (nGateNo));

		if (!bIsUnlocked) 
		{
			m_beacon.sprite = m_redSprite;
			m_beamAnimator.SetBool ("bBeamRed", true);
			// Save data may allow buying while the game rules refuse it; the button then gets
			// false but keeps the BuyGate callback, which checks IsDeactivated.
			if (SaveData.SaveDataController.CanBuyGate (nGateNo))
			{
				if (GameManager.s_gameManager.GameRules.CanBuyGate (nGateNo)) 
				{
					m_buyGate.SetEnabled (true, BuyGate);
				} 
				else
				{
					m_buyGate.SetEnabled (false, BuyGate);
				}
				m_nGateNo = nGateNo;
			}
			else
			{
				m_buyGate.gameObject.SetActive (false);
			}
		}
		else
		{
			m_beacon.sprite = m_greenSprite;
			m_beamAnimator.SetBool ("bBeamGreen", true);
			m_buyGate.SetVisible (false);
		}
	}

	/// <summary>
	/// Reads earned stars, required stars and unlock state for gate nGateNo from save data and
	/// applies them through the full overload.
	/// </summary>
	public void SetGatinginfo(int nGateNo)
	{
		int nEarnedStars = SaveData.SaveDataController.GetGateEarnedStars (nGateNo);
		int nRequired = SaveData.SaveDataController.GetGateRequiredStars (nGateNo);
		bool bIsUnlocked = SaveData.SaveDataController.IsGateUnlocked (nGateNo);
		SetGatinginfo (nEarnedStars, nRequired, bIsUnlocked, nGateNo);
	}

	void BuyGate()
	{
		// A deactivated button only plays the error sound; otherwise the gate is bought and shown
		// open at once.
		if (m_buyGate.IsDeactivated ())
		{
			SoundManager.s_soundManager.PlayErrorSound ();
			return;
		}
		SoundManager.s_soundManager.PlayButtonSound ();
		GameManager.s_gameManager.BuyGate (m_nGateNo);
		m_beacon.sprite = m_greenSprite;
		m_beamAnimator.SetBool ("bBeamGreen", true);
		m_buyGate.Disable ();
	}

	/// <summary>
	/// The gate's x plus its rect width, e.g. 300 + 120 = 420, in the segment's coordinates.
	/// </summary>
	public float GetGateXPosition()
	{
		RectTransform rectTr = GetComponent<RectTransform> ();
		float x = rectTr.anchoredPosition.x + rectTr.rect.size.x;

		return x;
	}
}

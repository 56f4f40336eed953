/*
 * Shows a reward count on a card and switches to the multiple-item object when asked, or hides the
 * whole reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class DRReward : MonoBehaviour 
{
	public Text         m_noOfRewards;
	public GameObject   m_single;
	public GameObject   m_multiple;
	
	public void SetTextColor(Color col)
	{
		m_noOfRewards.color = col;
	}

	public void Initialize(bool bIsMultiple, int nAmount)
	{
		// Reactivates the object in case Hide ran earlier.
		gameObject.SetActive(true);
		if(bIsMultiple)
		{
		    m_multiple.SetActive(true);
		    m_single.SetActive(false);
	    }
		m_noOfRewards.text = nAmount + string.Empty;    
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

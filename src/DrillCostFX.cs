/*
 * Shows a sprite for a drill cost and hides it again; StartCostFX picks the sprite by exact cost
 * value before activating the object.
 */
using UnityEngine;

public class DrillCostFX : MonoBehaviour {

	public SpriteRenderer m_costImage;

	public Sprite m_5Sprite;
	public Sprite m_10Sprite;
	public Sprite m_25Sprite;
	public Sprite m_50Sprite;
	public Sprite m_100Sprite;

	public void StartCostFX(int nCost)
	{
		// Costs other than 5, 10, 25, 50 or 100 keep whatever sprite was shown last, yet the
		// object is still activated below.
		switch(nCost)
		{
			case 5:m_costImage.sprite = m_5Sprite;break;
			case 10:m_costImage.sprite = m_10Sprite;break;
			case 25:m_costImage.sprite = m_25Sprite;break;
			case 50:m_costImage.sprite = m_50Sprite;break;
			case 100:m_costImage.sprite = m_100Sprite;break;
		}
		
		gameObject.SetActive (true);
	}

	public void StopCostAnim()
	{
		gameObject.SetActive (false);
	}
}

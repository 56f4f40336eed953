/*
 * Shows a bubble effect at a bent duct's position and rotation; ducts of any other shape leave it
 * as it was, and OnHide turns it off.
 */
using UnityEngine;

public class BubblesFX : MonoBehaviour 
{
	public void StartFX(GameDuct gameDuct)
	{
		switch(gameDuct.m_eDuctShape)
		{	
			case GameDuct.eDuctShape.eBent:
			{
				this.transform.position = gameDuct.transform.position;
				this.transform.rotation = gameDuct.transform.rotation;
				this.gameObject.SetActive(true);
			}
			break;
		}
	}

	public void OnHide()
	{
		this.gameObject.SetActive(false);
	}
}

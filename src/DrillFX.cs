/*
 * Plays a drilling effect whose dust tint, debris sprites and sound are chosen by a level from 1
 * to 4, then hands control back to the caller. ActivateFX stores a callback, enables the object
 * and sets its look. OnShowDrillDecal runs that callback and OnFXEnded hides the object again, so
 * ActivateFX must come first.
 */
using UnityEngine;

public class DrillFX : MonoBehaviour {

	public SpriteRenderer m_dustFX;

	public SpriteRenderer[] m_debrisType1;
	public SpriteRenderer[] m_debrisType2;
	public SpriteRenderer[] m_debrisType3;
	public SpriteRenderer[] m_debrisType4;
	public SpriteRenderer[] m_debrisType5;

	/// <summary>
	/// Channel values are written on a 0–255 scale and divided by 255 because Unity's Color takes
	/// components from 0 to 1.
	/// </summary>
	public Color m_lvl1Color=new Color(128.0f/255.0f, 86.0f/255.0f, 48.0f/255.0f);
	public Color m_lvl2Color=new Color(120.0f/255.0f, 72.0f/255.0f, 34.0f/255.0f);
	public Color m_lvl3Color=new Color(167.0f/255.0f, 160.0f/255.0f, 129.0f/255.0f);
	public Color m_lvl4Color=new Color(132.0f/255.0f, 132.0f/255.0f, 131.0f/255.0f);

	/// <summary>
	/// Each level's array is read at indices 0 to 4, one sprite per debris group m_debrisType1 to
	/// m_debrisType5, so it needs at least five entries.
	/// </summary>
	public Sprite[] m_debrisLvl1=new Sprite[5];
	public Sprite[] m_debrisLvl2=new Sprite[5];
	public Sprite[] m_debrisLvl3=new Sprite[5];
	public Sprite[] m_debrisLvl4=new Sprite[5];

	public delegate void OnShowDecalDelagate();
	/// <summary>
	/// Set on every ActivateFX call, replacing any earlier callback.
	/// </summary>
	private OnShowDecalDelagate m_showDecal;

	/// <summary>
	/// A level outside 1 to 4 matches no case: the object is still shown but keeps its previous
	/// tint and sprites, and no drill sound plays. When bPickAxePU is true the drill sounds are
	/// skipped and only the pickaxe sound plays.
	/// </summary>
	public void ActivateFX(int level, OnShowDecalDelagate del, bool bPickAxePU)
	{
		m_showDecal = del;
		gameObject.SetActive (true);
		switch(level)
		{
		// dirt
		case 1:
			m_dustFX.color = m_lvl1Color;
			if(bPickAxePU==false)
				SoundManager.s_soundManager.PlayDrillSoftSound();
			
			foreach(SpriteRenderer spr in m_debrisType1)
			{
				spr.sprite = m_debrisLvl1[0];
			}
			foreach(SpriteRenderer spr in m_debrisType2)
			{
				spr.sprite = m_debrisLvl1[1];
			}
			foreach(SpriteRenderer spr in m_debrisType3)
			{
				spr.sprite = m_debrisLvl1[2];
			}
			foreach(SpriteRenderer spr in m_debrisType4)
			{
				spr.sprite = m_debrisLvl1[3];
			}
			foreach(SpriteRenderer spr in m_debrisType5)
			{
				spr.sprite = m_debrisLvl1[4];
			}

			break;
		case 2:
			m_dustFX.color = m_lvl2Color;
			if(bPickAxePU==false)
				SoundManager.s_soundManager.PlayDrillSoftSound();
			
			foreach(SpriteRenderer spr in m_debrisType1)
			{
				spr.sprite = m_debrisLvl2[0];
			}
			foreach(SpriteRenderer spr in m_debrisType2)
			{
				spr.sprite = m_debrisLvl2[1];
			}
			foreach(SpriteRenderer spr in m_debrisType3)
			{
				spr.sprite = m_debrisLvl2[2];
			}
			foreach(SpriteRenderer spr in m_debrisType4)
			{
				spr.sprite = m_debrisLvl2[3];
			}
			foreach(SpriteRenderer spr in m_debrisType5)
			{
				spr.sprite = m_debrisLvl2[4];
			}
			break;
		case 3:
			m_dustFX.color = m_lvl3Color;
			if(bPickAxePU==false)
				SoundManager.s_soundManager.PlayDrillSoftSound();
			
			foreach(SpriteRenderer spr in m_debrisType1)
			{
				spr.sprite = m_debrisLvl3[0];
			}
			foreach(SpriteRenderer spr in m_debrisType2)
			{
				spr.sprite = m_debrisLvl3[1];
			}
			foreach(SpriteRenderer spr in m_debrisType3)
			{
				spr.sprite = m_debrisLvl3[2];
			}
			foreach(SpriteRenderer spr in m_debrisType4)
			{
				spr.sprite = m_debrisLvl3[3];
			}
			foreach(SpriteRenderer spr in m_debrisType5)
			{
				spr.sprite = m_debrisLvl3[4];
			}
			break;
		// Only level 4 uses the hard drill sound; levels 1 to 3 use the soft one.
		case 4:
			m_dustFX.color = m_lvl4Color;
			if(bPickAxePU==false)
				SoundManager.s_soundManager.PlayDrillHardSound();
			
			foreach(SpriteRenderer spr in m_debrisType1)
			{
				spr.sprite = m_debrisLvl4[0];
			}
			foreach(SpriteRenderer spr in m_debrisType2)
			{
				spr.sprite = m_debrisLvl4[1];
			}
			foreach(SpriteRenderer spr in m_debrisType3)
			{
				spr.sprite = m_debrisLvl4[2];
			}
			foreach(SpriteRenderer spr in m_debrisType4)
			{
				spr.sprite = m_debrisLvl4[3];
			}
			foreach(SpriteRenderer spr in m_debrisType5)
			{
				spr.sprite = m_debrisLvl4[4];
			}
			break;
		}

		if(bPickAxePU)
		{
			SoundManager.s_soundManager.PlayPUAxeSound();
		}
	}

	public void OnShowDrillDecal()
	{
		// Throws if called before any ActivateFX, since m_showDecal is then null.
		m_showDecal();
	}

	public void OnFXEnded()
	{
		gameObject.SetActive (false);
	}
}

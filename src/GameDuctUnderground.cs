using UnityEngine;

/// <summary>
/// A duct of the underground row: fourth-level soil, drawn with the encased sprites.
/// </summary>
public class GameDuctUnderground : GameDuct 
{
	protected override int GetSoilLevel()
	{
		return 4;
	}

	protected override Sprite GetDuctSprite()
	{
		switch(m_eDuctShape)
		{
			case eDuctShape.eStraight:return m_bFixed ? GameConfigurator.s_gameConfig.m_straightFixedEncasedSprite : GameConfigurator.s_gameConfig.m_straightEncasedSprite;
			case eDuctShape.eBent:return GameConfigurator.s_gameConfig.m_bentEncasedSprite;
			case eDuctShape.eTrident:return GameConfigurator.s_gameConfig.m_tridentEncasedSprite;
		}

		return GameConfigurator.s_gameConfig.m_crossFixedEncasedSprite;
	}
}

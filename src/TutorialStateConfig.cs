/*
 * Holds the settings for one tutorial step: the anchored position of its panel, its text, type and
 * level, and how it appears and aligns.
 */
using UnityEngine;

public struct TutorialStateConfig
{
    public Vector2 m_anchoredPos;
    public string m_tutorialText;
    public TutorialManager.eTutorialType m_eTutorialType;
    public bool m_bAppearUp;
    public int m_nLevel;
    public bool m_bAlignRight;

    /// <summary>
    /// bAppearUp defaults to true and bAlignRight to false.
    /// </summary>
    public TutorialStateConfig( Vector2 pos, string text, TutorialManager.eTutorialType type, int nLevel, bool bAppearUp = true, bool bAlignRight = false )
    {
        m_anchoredPos = pos;
        m_tutorialText = text;
        m_eTutorialType = type;
        m_bAppearUp = bAppearUp;
        m_nLevel = nLevel;
        m_bAlignRight = bAlignRight;
    }
}

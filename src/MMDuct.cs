/*
 * A pipe segment image whose sprite switches between enabled and disabled artwork held by a shared
 * grid. The static s_grid must be set before OnInitialize or EnablePipe runs, because both read
 * their sprites from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMDuct : MonoBehaviour
{
    public enum eType
    {
        eStraight = 0,
        eBent = 1,
        eTrident = 2
    }

    public Image m_duct;
    public eType m_eType;

    public static MMDuctGrid s_grid;

    // Use this for initialization
    public virtual void OnInitialize(int nLevelNo, bool bEnabled, int nStars, bool bIsBudgetLVl, bool bIsHardLVL)
    {
        // Only disabled pipes get a new sprite here; enabled ones keep whatever sprite the Image
        // already shows.
        switch (m_eType)
        {
            case eType.eBent:
            if(!bEnabled)
            {
                m_duct.sprite = s_grid.m_eBentDisabled;
            }
            break;

            case eType.eStraight:
            if (!bEnabled)
            {
                m_duct.sprite = s_grid.m_eStraightDisabled;
            }
            break;

            case eType.eTrident:
            if(!bEnabled)
            {
                m_duct.sprite = s_grid.m_eTridentDisabled;
            }
            break;
        }
    }

    public void EnablePipe()
    {
        switch (m_eType)
        {
            case eType.eBent:
            m_duct.sprite = s_grid.m_eBentEnabled;
            break;

            case eType.eStraight:
            m_duct.sprite = s_grid.m_eStraightEnabled;
            break;

            case eType.eTrident:
            m_duct.sprite = s_grid.m_eTridentEnabled;
            break;
        }
    }

    void OnValidate()
    {
        // Runs in the editor when values change, caching the Image on this object.
        m_duct = GetComponent<Image>();
    }

}

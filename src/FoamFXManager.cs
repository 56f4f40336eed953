/*
 * Runs foam effects on ducts from a pool of five instances, which Start copies as siblings of the
 * m_foamFX template and initializes. StartFoamFX gives the first idle instance a flow type, mask
 * and owning duct. DisableFoamFX stops the active foam owned by a duct and then plays the single
 * shared bubbles effect there. Reset stops every running foam.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoamFXManager : MonoBehaviour {
    
    public FoamFX m_foamFX;
    public BubblesFX m_bubblesFX;
    List<FoamFX> m_foamPool = new List<FoamFX>();

    readonly int c_noOfPoolElements = 5;

    // Use this for initialization
    void Start()
    {

        for (int i = 0; i < c_noOfPoolElements; i++)
        {
            FoamFX fx = Instantiate(m_foamFX, m_foamFX.transform.parent);
            m_foamPool.Add( fx );
            fx.OnInitialize();
        }
    }

    public void Reset()
    {
        foreach(FoamFX foam in m_foamPool)
        {
            if (foam.isActiveAndEnabled)
            {
                foam.StopFX();
            }
        }
    }

    public void DisableFoamFX(GameDuct parent)
    {
        // Only the first active instance owned by the duct is stopped, and the bubbles start even
        // if no instance matched.
        for (int i = 0; i < c_noOfPoolElements; i++)
        {
            if (m_foamPool[i].isActiveAndEnabled && m_foamPool[i].m_owner == parent)
            {
                m_foamPool[i].StopFX();
                break;
            }
        }

        StartBubblesFX(parent);
    }

    void StartBubblesFX(GameDuct duct)
    {
        // There is only one bubbles effect, so a request made while it is playing is ignored.
        if (!m_bubblesFX.isActiveAndEnabled)
        {
            m_bubblesFX.StartFX(duct);
        }
    }

    public void StartFoamFX(FoamFX.eFlowType flowType, SpriteMask mask, GameDuct parent)
    {
        // When all five instances are active, the request is dropped.
        for (int i = 0; i < c_noOfPoolElements; i++)
        {
            if ( !m_foamPool[i].isActiveAndEnabled)
            {
                m_foamPool[i].StartFX(flowType, mask, parent);
                break;
            }
        }
    }
    
}

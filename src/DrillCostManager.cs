/*
 * Shows floating drill-cost popups from a pool of five instances, which Start creates from the
 * m_drillCostFX template. StartFX moves the first inactive instance to the given transform and
 * starts it. When all five are playing, the request is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillCostManager : MonoBehaviour {

    public DrillCostFX m_drillCostFX;
    List<DrillCostFX> m_costFXPool = new List<DrillCostFX>(5);

    // Use this for initialization
    void Start ()
    {
        for (int i = 0; i < 5; i++)
        {
            m_costFXPool.Add(Instantiate(m_drillCostFX));
        }
    }
	
    public void StartFX(Transform fxParent, int nCost)
    {
        for (int i = 0; i < m_costFXPool.Count; i++)
        {
            // An inactive instance counts as free; it is taken to become active again when
            // StartCostFX runs.
            if (!m_costFXPool[i].isActiveAndEnabled)
            {
                m_costFXPool[i].transform.position = fxParent.position;
                m_costFXPool[i].StartCostFX(nCost);
                break;
            }
        }
    }

}

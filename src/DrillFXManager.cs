/*
 * Plays drill effects from a pool of five instances, which Start copies from m_drillFX. StartFX
 * places the first idle instance at the given transform and activates it with the level, a decal
 * callback and the pickaxe flag. If every instance is busy, nothing plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillFXManager : MonoBehaviour {

    public DrillFX m_drillFX;
    List<DrillFX> m_drillFXPool = new List<DrillFX>(5);
    

    // Use this for initialization
    void Start () {

        for (int i = 0; i < 5; i++)
        {
            m_drillFXPool.Add(Instantiate(m_drillFX));
        }
    }

    public void StartFX(Transform fxParent, int level, DrillFX.OnShowDecalDelagate del, bool bPickAxe)
    {
        for (int i = 0; i < m_drillFXPool.Count; i++)
        {
            // Idle means not active and enabled. The first such entry in list order is reused.
            if (!m_drillFXPool[i].isActiveAndEnabled)
            {
                m_drillFXPool[i].transform.position = fxParent.position;
                m_drillFXPool[i].ActivateFX(level, del, bPickAxe);
                break;
            }
        }
    }
	
}

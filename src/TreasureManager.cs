/*
 * Gives a chance treasure when certain underground ducts finish rotating, as long as the tutorial
 * has treasure enabled. A find shows the treasure HUD at once and adds silver coins or gems after
 * a 1.5 s delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureManager : MonoBehaviour
{
    public HUDTesure m_hudTreasure;
    private readonly int c_treasureProcentage = 10;
    private readonly int c_treasureSilver = 75;

    void Start()
    {
        if (GameManager.s_gameManager.TutorialMGR.IsTresureEnabled())
        {
            GameDuct.RegisterRotationFinishedDel( OnDuctRotationFinished );
        }
    }

    IEnumerator GiveReward(bool bCoins, int nNo)
    {
        yield return new WaitForSeconds(1.5f);
        if (bCoins)
        {
            GameManager.s_gameManager.GameRules.AddSilverCoins(nNo);
        }
        else
        {
            GameManager.s_gameManager.GameRules.AddGems(nNo);
        }
    }

    private void OnDuctRotationFinished(GameDuct duct)
    {
        // The exact type comparison leaves out subclasses of GameDuctUnderground, and only ducts
        // rotated fewer than two times qualify.
        if(typeof(GameDuctUnderground) != duct.GetType())
        {
            return;
        }

        if(duct.GetNoOfRotations() >= 2)
        {
            return;
        }


        // When panning, IDs are shifted by 48. Row 5 of an eight-wide grid then means IDs 40–47,
        // or 88–95 when panned.
        int nDuctIDOffset = 0;
        if (GameConfigurator.s_gameConfig.ShouldDoPan())
        {
            nDuctIDOffset = 48;
        }

        //underground row
        int nDuctID = duct.GetID();
        if ( (nDuctID - nDuctIDOffset) / 8 == 5 )
        {
            bool bTutorialFinds = GameManager.s_gameManager.TutorialMGR.ShouldShowTresureDiamond();

            // Range(1, 101) yields 1–100, which gives a 10% chance, while the tutorial forces 1
            // for a sure find of gems. Otherwise coins come 75% of the time, 20–49 of them, or
            // else 3–5 gems, since the integer maximum is exclusive.
            int nSelector = bTutorialFinds ? 1 : UnityEngine.Random.Range( 1, 101 );
            if ( nSelector <= c_treasureProcentage )
            {
                bool bCoins = bTutorialFinds ? false : (UnityEngine.Random.Range(1, 101) <= c_treasureSilver);
                int nNo = bCoins ? UnityEngine.Random.Range(20, 50) : UnityEngine.Random.Range(3, 6);
                m_hudTreasure.Show(bCoins, nNo, duct.transform.position); 
                StartCoroutine(GiveReward(bCoins, nNo));
                GameManager.s_gameManager.OnTreasureFound();
            }
        }
    }
}

/*
 * Sets up the level backdrop and its parallax. Start turns the stars on or off from the game
 * config and shows the tumbleweed with a one-in-five chance. OnLevelLoaded switches to night
 * sprites when the level is not a day level, places the sun, mountains, cacti and rig from
 * LevelData, and starts the tumbleweed animation. During play, OnUpdateCameraPosition shifts the
 * sun and the mountain layers against the camera movement by a fixed factor for each layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Setting, mountains, cactus movement relative to the camera
public class EnvironmentManager : MonoBehaviour {

    public enum eEnvironmentType
    {
        eDayEnvironment =0,
        eNightEnvironment,
    };

    public SpriteRenderer m_cacutsSmall;
    public SpriteRenderer m_cacutsBig;
    public SpriteRenderer m_rig;
    public GameObject m_tumbleWeed;
    public GameObject m_sunObject;
    public GameObject m_starsObject;
    public GameObject m_skyObject;
    public GameObject[] m_mountainsBack;
    public GameObject[] m_mountainsFront;

    const float c_fSunSpeed = 0.9f;
    const float c_fFrontMountainSpeed = 0.5f;
    const float c_fBackMountainSpeed = 0.7f;

    public Sprite m_moonSprite;
    public Sprite[] m_nightFrontMountains;
    public Sprite[] m_nightBackMountains;
    public Sprite m_nightSkySprite;
    public Color m_nightCactusColor;


    public Sprite m_sunSprite;
    public Sprite[] m_dayFrontMountains;
    public Sprite[] m_dayBackMountains;
    public Sprite m_daySkySprite;
    public Color m_dayCactusColor;

    public Animator m_myWeed;

    // Use this for initialization
    void Start ()
    {
        switch(GameConfigurator.s_gameConfig.m_environmentType)
        {
            case eEnvironmentType.eDayEnvironment:
                {
                    m_starsObject.SetActive(false);
                }
                break;
            case eEnvironmentType.eNightEnvironment:
                {
                    m_starsObject.SetActive(true);
                }
                break;
        }
        
        // Random.Range with integer bounds excludes the upper bound, so the result is 0 to 4. Only
        // 1 activates the weed, which gives a 1 in 5 chance.
        int nChance = Random.Range(0, 5);
        bool bActive = nChance == 1 ? true : false;

        m_tumbleWeed.SetActive(bActive);
    }

    IEnumerator StartTumble()
    {
        // The weed's "bGo" animator flag is set two seconds after the level loads.
        yield return new WaitForSeconds(2.0f);
        m_myWeed.SetBool("bGo", true);
    }

    public void OnUpdateCameraPosition(float fDeltaXPos)
    {
        Vector3 vNewPos = m_sunObject.transform.localPosition;
        // Each layer moves back by its own fraction of the camera's change. For a delta of 10, the
        // sun moves x by -9, the front mountains by -5 and the back mountains by -7.
        vNewPos.x -= fDeltaXPos*c_fSunSpeed;
        Debug.Log("DeltaXPos " + vNewPos.x + " " + m_sunObject.transform.localPosition.x);
        m_sunObject.transform.localPosition = vNewPos;

        // The loop runs over the front array and uses the same index in the back array, so
        // m_mountainsBack needs at least as many entries as m_mountainsFront.
        for (int i = 0; i < m_mountainsFront.Length; i++)
        {
            vNewPos = m_mountainsFront[i].transform.localPosition;
            vNewPos.x -= fDeltaXPos*c_fFrontMountainSpeed;
            m_mountainsFront[i].transform.localPosition = vNewPos;

            vNewPos = m_mountainsBack[i].transform.localPosition;
            vNewPos.x -= fDeltaXPos* c_fBackMountainSpeed;
            m_mountainsBack[i].transform.localPosition = vNewPos;
        }
    }

    public void ChangeEnvironmentToNight()
    {
        m_skyObject.GetComponent<SpriteRenderer>().sprite = m_nightSkySprite;

        m_sunObject.GetComponent<SpriteRenderer>().sprite = m_moonSprite;

        // The night sprite arrays are indexed by the front-mountain count, so each needs at least
        // that many sprites. The same holds for the day arrays in ChangeEnvironmentToDay.
        for (int i = 0; i < m_mountainsFront.Length; i++)
        {
            m_mountainsFront[i].GetComponent<SpriteRenderer>().sprite = m_nightFrontMountains[i];
            m_mountainsBack[i].GetComponent<SpriteRenderer>().sprite = m_nightBackMountains[i];
        }

        m_cacutsBig.color = m_nightCactusColor;
        m_cacutsSmall.color = m_nightCactusColor;
        m_rig.color = m_nightCactusColor;

        m_starsObject.SetActive(true);
    }

    public void ChangeEnvironmentToDay()
    {
        m_skyObject.GetComponent<SpriteRenderer>().sprite = m_daySkySprite;

        m_sunObject.GetComponent<SpriteRenderer>().sprite = m_sunSprite;

        for (int i = 0; i < m_mountainsFront.Length; i++)
        {
            m_mountainsFront[i].GetComponent<SpriteRenderer>().sprite = m_dayFrontMountains[i];
            m_mountainsBack[i].GetComponent<SpriteRenderer>().sprite = m_dayBackMountains[i];
        }

        m_cacutsBig.color = m_dayCactusColor;
        m_cacutsSmall.color = m_dayCactusColor;
        m_rig.color = m_dayCactusColor;

        m_starsObject.SetActive(false);
    }

    public eEnvironmentType OnLevelLoaded(LevelData data)
    {
        // Only the switch to night happens here. A day level leaves the current sprites and
        // colours unchanged.
        if(!data.DayLevel)
            ChangeEnvironmentToNight();

        // The level data sets world positions, while OnUpdateCameraPosition later shifts local
        // positions.
        m_sunObject.transform.position = data.SunPos;
        // The count comes from the level data, so data.BackMountains and both scene mountain
        // arrays must have at least data.FrontMountains.Length entries.
        for (int i = 0; i < data.FrontMountains.Length; i++)
        {
            m_mountainsFront[i].transform.position = data.FrontMountains[i];
            m_mountainsBack[i].transform.position = data.BackMountains[i];
        }

        m_cacutsBig.transform.position = data.BigCactusPosition;
        m_cacutsSmall.transform.position = data.SmallCactusPosition;
        m_rig.transform.position = data.RigCactusPosition;


        m_cacutsBig.transform.localScale = data.BigCactusScale;
        m_cacutsSmall.transform.localScale = data.SmallCactusScale;
        m_rig.transform.localScale = data.RigCactusScale;

        // The tumbleweed only runs if Start activated it, so this relies on Start having run
        // first.
        if (m_tumbleWeed.activeSelf)
            StartCoroutine(StartTumble());

        // The returned type follows data.DayLevel, not the config value that Start used.
        return data.DayLevel ? eEnvironmentType.eDayEnvironment : eEnvironmentType.eNightEnvironment;
    }
}

/*
 * Plays the game's music and sound effects through three AudioSources and keeps the on/off setting
 * in SaveData. One-shot effects overlap on m_source. Coins and alarm share m_interruptSource,
 * where starting one replaces the other and either can be stopped or paused. m_musicSource carries
 * the looping theme or the end-of-game jingle. One instance lives across scene loads through
 * s_soundManager, and Initialize must run before anything is heard, because the enabled flag
 * starts false and every play method checks it.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour
{
    public AudioClip m_defaultButton;
    public AudioClip m_drillSoft;
    public AudioClip m_drillHard;
    public AudioClip m_flip;
    public AudioClip m_oilRig;
    public AudioClip m_refinery;
    public AudioClip m_scoreWoosh;
    public AudioClip m_star;
    public AudioClip m_swing1;
    public AudioClip m_swing2;
    public AudioClip m_puAxe;
    public AudioClip m_puBluePrint;
    public AudioClip m_puUndo;
    public AudioClip m_puDrawLine;
    public AudioClip m_oil;
    public AudioClip m_treasure;
    public AudioClip m_stamp;
    public AudioClip m_coins;
    public AudioClip m_diamonds;
    public AudioClip m_error;
    public AudioClip m_alarm;
    public AudioClip m_clock;
    public AudioClip m_music;
    public AudioClip m_musicFail;
    public AudioClip m_musicSuccess;

    public AudioSource m_source;
    public AudioSource m_interruptSource;
    public AudioSource m_musicSource;
    private bool m_bIsSoundEnabled;

    public static SoundManager s_soundManager;

    /// <summary>
    /// A second copy from a reloaded scene destroys its own GameObject, so the first instance and
    /// its sources stay in use.
    /// </summary>
    void Awake()
    {
        //If we already have a sound manager...
        if (s_soundManager)
            //...destroy this one because it is not necessary.
            Destroy(transform.gameObject);
        else
        {
            //...set this one to not be destroyed when reloading scene.
            DontDestroyOnLoad(transform.gameObject);
            //...and set control equal to this one.
            s_soundManager = this;
        }
    }

    public void Initialize()
    {
        m_bIsSoundEnabled = SaveData.SaveDataController.IsSoundEnabled();
    }

    public bool IsSoundEnabled()
    {
        return m_bIsSoundEnabled;
    }

    /// <summary>
    /// Flips and saves the setting. Turning sound off stops all three sources, and turning it on
    /// restarts the looping theme.
    /// </summary>
    public bool SwitchSoundState()
    {
        m_bIsSoundEnabled = !m_bIsSoundEnabled;
        SaveData.SaveDataController.SetSoundState( m_bIsSoundEnabled );
        if( !m_bIsSoundEnabled )
        {
            StopSound();    
            m_musicSource.Stop();
        }
        else
        {
            StartMusic();
        }
        return m_bIsSoundEnabled;
    }

    /// <summary>
    /// Runs only while the component is enabled. StartMusic disables it and OnEndGame enables it,
    /// so it only watches for the non-looping jingle to end and then brings back the theme.
    /// </summary>
    void Update()
    {
        if (!m_musicSource.isPlaying)
        {
            StartMusic();
        }
    }

    /// <summary>
    /// With sound off it returns early, leaving the component disabled and no music playing.
    /// </summary>
    public void OnEndGame( bool bWin )
    {
        if(!m_bIsSoundEnabled)
        {
            return;
        }
        m_musicSource.clip = bWin ? m_musicSuccess : m_musicFail;
        m_musicSource.loop = false;
        m_musicSource.Play();
        enabled = true;
    }

    public void StartMusic()
    {
        if (!m_bIsSoundEnabled)
        {
            return;
        }
        // Disabling the component keeps Update from calling StartMusic again every frame while the
        // loop plays.
        enabled = false;
        m_musicSource.clip = m_music;
        m_musicSource.loop = true;
        m_musicSource.Play();
    }

    public void PlayButtonSound()
    {
        PlaySound( m_defaultButton );
    }

    public void PlayDrillSoftSound()
    {
        PlaySound( m_drillSoft );
    }

    public void PlayDrillHardSound()
    {
        PlaySound( m_drillHard );
    }

    public void PlayFlipSound()
    {
        PlaySound( m_flip );
    }

    public void PlayRefinerySound()
    {
        PlaySound( m_refinery );
    }

    public void PlayOilRigSound()
    {
        PlaySound( m_oilRig );
    }

    public void PlayScoreWooshSound()
    {
        PlaySound( m_scoreWoosh );
    }

    public void PlayStarSound()
    {
        PlaySound( m_star );
    }

    public void PlaySwing1Sound()
    {
        PlaySound( m_swing1 );
    }

    public void PlaySwing2Sound()
    {
        PlaySound( m_swing2 );
    }

    public void PlayPUAxeSound()
    {
        PlaySound( m_puAxe );
    }

    public void PlayBluePrintSound()
    {
        PlaySound( m_puBluePrint );
    }

    public void PlayPUUndoSound()
    {
        PlaySound( m_puUndo );
    }

    public void PlayBluePrintDrawingSound()
    {
        PlaySound( m_puDrawLine );
    }

    public void PlayOilSound()
    {
        PlaySound( m_oil );
    }

    public void PlayTreasureSound()
    {
        PlaySound( m_treasure );
    }

    public void PlayDiamondsSound()
    {
        PlaySound( m_diamonds );
    }

    /// <summary>
    /// Coins go on the interrupt source so StopCoinsSound can cut them short; starting them also
    /// replaces an alarm that is playing.
    /// </summary>
    public void PlayCoinsSound()
    {
        PlaySoundInterrupt( m_coins );
    }

    public void StopCoinsSound()
    {
        StopInterruptSound();
    }

    public void PlayStampSound()
    {
        PlaySound( m_stamp );
    }

    public void PlayErrorSound()
    {
        PlaySound( m_error );
    }

    public void PlayClockSound()
    {
        PlaySound( m_clock );
    }

    public void PlayAlarmSound()
    {
        PlaySoundInterrupt( m_alarm );
    }

    /// <summary>
    /// Acts only while the interrupt source holds the alarm clip and sound is on, so it never
    /// pauses or resumes the coins sound.
    /// </summary>
    public void PauseAlarmSound( bool bPause )
    {
        if(m_interruptSource.clip != m_alarm || !m_bIsSoundEnabled )
            return;

        if(bPause)
        {
            if(m_interruptSource.isPlaying)
                m_interruptSource.Pause();
        }
        else
        {
            m_interruptSource.UnPause();
        }

    }

    /// <summary>
    /// The clip check leaves a coins sound on the interrupt source playing.
    /// </summary>
    public void StopAlarmSound()
    {
        if( m_interruptSource.isPlaying && m_interruptSource.clip == m_alarm )
        {
            m_interruptSource.Stop();
        }
    }

    private void PlaySound( AudioClip snd )
    {
        if( m_bIsSoundEnabled )
        {
            m_source.PlayOneShot(snd);
        }
    }

    /// <summary>
    /// Assigning the clip replaces whatever the source held, so only one interrupt sound plays at a
    /// time.
    /// </summary>
    private void PlaySoundInterrupt( AudioClip snd )
    {
        if( m_bIsSoundEnabled )
        {
            m_interruptSource.clip = snd;
            m_interruptSource.Play();
        }
    }

    private void StopInterruptSound()
    {
        if( m_interruptSource.isPlaying )
        {
            m_interruptSource.Stop();
        }
    }

    /// <summary>
    /// Stops the one-shot and interrupt sources but leaves the music source running.
    /// </summary>
    public void StopSound()
    {
        m_source.Stop();
        StopInterruptSound();
    }
}

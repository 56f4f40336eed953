using UnityEngine;

public class HardLevelManager : MonoBehaviour
{
    /// <summary>
    /// Timer display set in the Inspector, since it is public and not assigned here.
    /// </summary>
    public HUDTimer m_timer;

    private bool m_bIsActive;
    private int m_nIsPaused;
    private float m_fTimer;
}

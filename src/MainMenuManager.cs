/*
 * Sets up the main menu once the game manager is ready. It places the player marker from positions
 * the duct grid computes, initializes the HUD and shop, links grid scrolling to the environment,
 * and may show a daily reward. The grid stays disabled while that reward window is open.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public MMDuctGrid       m_ductGrid;
    public MMPlayerIndicator   m_playerHat;
    public MMEnvironment m_environmentMgr;

    public HUDSavings m_savings;
    public HUDGems m_gems;
    public HUDSettings m_settings;

    public DailyRewardWindow m_dailyWindow;
    public ShopWindow m_shopWindow;

    private eMMState m_eState = eMMState.eNotInitialized;
    private enum eMMState : byte 
    {
        eNotInitialized     = 0,
        eInitialized        = 1
    }

    // Use this for initialization
    void Start()
    {
        switch (m_eState)
        {
            case eMMState.eNotInitialized:
            {
                // If the game manager is not ready at Start, nothing retries, so only an outside
                // call to Initialize sets the menu up.
                if (GameManager.s_gameManager.IsInitialized())
                {
                    Initialize();
                }
            }
            break;
        }
    }

    public void Initialize()
    {
        Vector2 playerPos       = new Vector2();
        Vector2 initialViewPos  = new Vector2();

        // The grid fills both positions by ref, and the marker and view scroll then use them, so
        // this call must come first.
        m_ductGrid.OnInitialize(ref playerPos, ref initialViewPos);
        m_playerHat.GoToPosition(playerPos, initialViewPos);
        m_ductGrid.OnGoToPlayerPos(initialViewPos);

        m_savings.OnInitialize();
        m_gems.OnInitialize(OnOpenShop);
        m_settings.OnInitialize();

        m_shopWindow.OnInitialize();

        m_ductGrid.RegisterScrollDelegate(m_environmentMgr.OnScroll);
        m_eState = eMMState.eInitialized;

        if (GameManager.s_gameManager.GameRules.ShouldShowDailyReward())
        {
            m_ductGrid.enabled = false;
            // The close callback re-enables the grid.
            m_dailyWindow.ShowReward(GameManager.s_gameManager.GameRules.GetCurrentDayReward(), OnDailyRewardClosed);
        }
    }

    private void OnOpenShop()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        m_shopWindow.Show(OnShopClosed);
    }

    private void OnShopClosed()
    {

    }

    public void OnGateBought()
    {
        m_savings.StartPouringAnim();
    }

    private void OnDailyRewardClosed()
    {
        m_ductGrid.enabled = true;
    }
}

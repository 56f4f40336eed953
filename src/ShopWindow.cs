using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gem shop: one row per IAPManager.s_purchaseElements entry (gems, price, best-offer mark, buy
/// button). Bought gems reach the counters through GameRules.
/// </summary>
public class ShopWindow : MonoBehaviour
{
    public delegate void OnShopClosed();

    public Button[] m_buyButtons = new Button[IAPManager.s_purchaseElements.Length];
    public Text[] m_gemsTexts = new Text[IAPManager.s_purchaseElements.Length];
    public Text[] m_priceTexts = new Text[IAPManager.s_purchaseElements.Length];
    public GameObject[] m_bestOffers = new GameObject[IAPManager.s_purchaseElements.Length];
    public Button m_closeButton;

    private OnShopClosed m_onShopClosed;

    /// <summary>
    /// Runs once on each map and level load. The window starts closed.
    /// </summary>
    public void OnInitialize()
    {
        for (int i = 0; i < m_buyButtons.Length; i++)
        {
            int nProduct = i;
            m_buyButtons[i].onClick.AddListener(() => OnBuyPressed(nProduct));
        }

        m_closeButton.onClick.AddListener(OnClosePressed);

        ShowProducts();
        // Prices come from the store once it has initialized; until then the defaults show.
        GameManager.s_gameManager.RegisterDelOnProductInitialized(OnProductsInitialized);
        gameObject.SetActive(false);
    }

    public void Show(OnShopClosed del)
    {
        m_onShopClosed = del;
        ShowProducts();
        gameObject.SetActive(true);
    }

    void ShowProducts()
    {
        for (int i = 0; i < m_buyButtons.Length; i++)
        {
            PurchaseElement element = IAPManager.s_purchaseElements[i];
            m_gemsTexts[i].text = element.m_Quantity + "";
            m_priceTexts[i].text = element.m_price;
            m_bestOffers[i].SetActive(element.m_bIsBestOffer);
        }
    }

    void OnProductsInitialized(bool bSuccesful)
    {
        if (!bSuccesful)
        {
            return;
        }

        ShowProducts();
    }

    void OnBuyPressed(int nProduct)
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnBuyProduct(nProduct, OnPurchaseFinished);
    }

    /// <summary>
    /// On success the GameManager has already added the gems to GameRules, which updates the
    /// counters; only a failure needs an answer here.
    /// </summary>
    void OnPurchaseFinished(int id, bool bSuccesful)
    {
        if (!bSuccesful)
        {
            SoundManager.s_soundManager.PlayErrorSound();
        }
    }

    void OnClosePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        gameObject.SetActive(false);
        if (m_onShopClosed != null)
        {
            m_onShopClosed();
        }
    }
}

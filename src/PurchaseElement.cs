/// <summary>
/// Plain data holder for a purchasable product: its ID, quantity, price text and whether it is
/// flagged as the best offer.
/// </summary>
public class PurchaseElement
{
    public string m_PRODUCT_ID;
    public int m_Quantity;
    public string m_price;
    public bool m_bIsBestOffer;

    public PurchaseElement(string id, int quantity, string price, bool isBest = false)
    {
        m_PRODUCT_ID = id;
        m_Quantity = quantity;
        m_price = price;
        m_bIsBestOffer = isBest;
    }
}

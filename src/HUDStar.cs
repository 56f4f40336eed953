using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One star of HUDStarsPlaque; the plaque shows an earned star by activating its object.
/// </summary>
public class HUDStar : MonoBehaviour
{
    public Image m_starImage;
}

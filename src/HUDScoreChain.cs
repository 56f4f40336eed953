using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chain that holds the stars plaque; its look changes between a won and a failed level.
/// </summary>
public class HUDScoreChain : MonoBehaviour
{
    public Image m_front;
    public Image m_rot;

    public void OnChangeChainSprite(Sprite front, Sprite rot)
    {
        m_front.sprite = front;
        m_rot.sprite = rot;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level scene's tutorial panel: one step's text with an arrow above or below it, placed where
/// the step points.
/// </summary>
public class TutorialHUD : MonoBehaviour
{
    public Text m_text;
    public GameObject m_arrowUp;
    public GameObject m_arrowDown;

    public void Show(TutorialStateConfig step, string text)
    {
        GetComponent<RectTransform>().anchoredPosition = step.m_anchoredPos;

        // A right-aligned step mirrors the panel so its arrow sits on the other side; the text is
        // mirrored back so it still reads left to right.
        float fSide = step.m_bAlignRight ? -1f : 1f;
        transform.localScale = new Vector3( fSide, 1f, 1f );
        m_text.transform.localScale = new Vector3( fSide, 1f, 1f );

        m_text.text = text;
        m_arrowUp.SetActive( step.m_bAppearUp );
        m_arrowDown.SetActive( !step.m_bAppearUp );
        gameObject.SetActive( true );
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }
}

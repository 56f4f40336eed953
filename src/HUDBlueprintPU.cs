using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blueprint power-up's window: the current level's solution, one line per path duct with
/// its row, column and final rotation in degrees.
/// </summary>
public class HUDBlueprintPU : MonoBehaviour
{
    public Text   m_solutionText;
    public Button m_closeButton;

    public delegate void OnBlueprintDel();
    private OnBlueprintDel m_onClose;
    private OnBlueprintDel m_onUsed;

    public void RegisterOnCloseDel(OnBlueprintDel del)
    {
        m_onClose += del;
    }

    public void RegisterOnUsedDel(OnBlueprintDel del)
    {
        m_onUsed += del;
    }

    /// <summary>
    /// The countdown of a hard level holds while the blueprint is open; the close delegate
    /// (PowerUpManager) lets it go on.
    /// </summary>
    public void OnShow()
    {
        string solution = "";
        foreach (DuctElement duct in GameConfigurator.s_gameConfig.GetCurrentLevelData().DuctElements)
        {
            if (duct.IsPartOfPath)
            {
                solution += duct.Row + "," + duct.Column + ": " + duct.RotationFinal + "°\n";
            }
        }
        m_solutionText.text = solution;

        m_closeButton.onClick.RemoveAllListeners();
        m_closeButton.onClick.AddListener(OnClosePressed);
        gameObject.SetActive(true);

        SoundManager.s_soundManager.PlayBluePrintSound();
        SoundManager.s_soundManager.PlayBluePrintDrawingSound();
        GameManager.s_gameManager.PauseTimer(true);

        if (m_onUsed != null)
        {
            m_onUsed();
        }
    }

    void OnClosePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        gameObject.SetActive(false);

        if (m_onClose != null)
        {
            m_onClose();
        }
    }
}

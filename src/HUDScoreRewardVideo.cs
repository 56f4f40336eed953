/// <summary>
/// The score window's offer of a video for savings, shown after the stars of a win.
/// </summary>
public class HUDScoreRewardVideo : HUDWatchVideo
{
    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}

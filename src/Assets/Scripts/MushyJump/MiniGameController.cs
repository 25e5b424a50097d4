/*
 * Shared base for minigame controllers. It holds the score and cone counts, the end-of-game
 * overlay screens, and the ad and energy paths that lead back to play. A subclass calls
 * StartMinigame so the name and ID are set before AdjustTopBar and the end screens read them. It
 * then reports progress through SetScore and SetCones. When a run ends, OpenKeepPlayingScreen
 * offers an ad to continue or falls through to OpenGameOverScreen, and AdCompleted reads
 * keepPlayingAd to choose between KeepPlaying and a sleep refill followed by Restart.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MiniGameController : MonoBehaviour
{
    [SerializeField]
    protected GameObject miniGameCompleteScreen;
    [SerializeField]
    protected GameObject keepPlayingScreen;
    [SerializeField]
    protected GameObject closeButton;
    [SerializeField]
    protected GameObject quitScreen;
    [SerializeField]
    protected GameObject cantPlayAdScreen;
    [SerializeField]
    protected GameObject cantPlayCandyScreen;
    [SerializeField]
    private RectTransform topBar;
    [SerializeField]
    private RectTransform scoreHolder;
    [SerializeField]
    private RectTransform candyHolder;
    [SerializeField]
    private RectTransform scoreImage;
    [SerializeField]
    private RectTransform scoreCandyImage;
    [SerializeField]
    protected TextMeshProUGUI currentScoreText;
    [SerializeField]
    protected TextMeshProUGUI currentConesText;

    /// <summary>
    /// Progress of the current run. SetScore and SetCones keep these in step with the on-screen
    /// labels, and both are passed to the keep-playing and completion screens.
    /// </summary>
    protected int score;
    protected int iceCreamCones;
    protected string minigameName = string.Empty;
    protected int minigameID = -1;

    /// <summary>
    /// PlayAd sets this to true and PlayAdForEnergy sets it to false, so AdCompleted knows which
    /// reward to grant. Nothing clears it afterward; the next ad call overwrites it.
    /// </summary>
    private bool keepPlayingAd;

    protected void StartMinigame(string minigameName, int minigameID)
    {
        this.minigameName = minigameName;
        this.minigameID = minigameID;
        AppManager.instance.GetMeterManager().UpdatePlayingMinigame(true);

        AdjustTopBar();
    }

    private void AdjustTopBar()
    {
        float safeArea = 0.5f;
        // Width over height, so portrait screens give values below 1. A 1080x2400 screen gives
        // 0.45, which is below 0.5, so the top bar is pushed down to y = -90. A 1080x1920 screen
        // gives 0.5625 and leaves the bar where it is.
        float aspect = (float)Screen.width / (float)Screen.height;

        if (aspect < safeArea)
        {
            Vector3 temp = topBar.anchoredPosition;
            temp.y = -90f;
            topBar.anchoredPosition = temp;
        }

        // For these two minigames the score holder is centered, the candy-style score icon is
        // shown and the separate candy counter is hidden.
        if (minigameName == "FlappySmooshy" || minigameName == "TacoToss")
        {
            Vector3 temp0 = scoreHolder.anchoredPosition;
            temp0.x = 0f;
            scoreHolder.anchoredPosition = temp0;

            scoreImage.gameObject.SetActive(false);
            scoreCandyImage.gameObject.SetActive(true);
            candyHolder.gameObject.SetActive(false);
        }
    }

    public void OpenKeepPlayingScreen()
    {
        // The close button stays hidden while either end screen is up; RemoveKeepPlayingScreen and
        // RemoveMiniGameCompleteScreen bring it back.
        closeButton.SetActive(false);

        if (AppManager.instance.GetFyberManager().GetIsAdAvailable())
        {
            AppManager.instance.GetUISoundsPlayer().LostMinigame();
            keepPlayingScreen.SetActive(true);
            keepPlayingScreen.GetComponent<MinigameKeepPlayingScreen>().SetupKeepPlayingScreen(score, iceCreamCones, this);
        }
        else
        {
            OpenGameOverScreen();
        }
    }

    public void OpenGameOverScreen()
    {
        miniGameCompleteScreen.SetActive(true);
        AppManager.instance.GetDailyChallengeManager().CheckIfChallengeCompleted(minigameID, score);
        miniGameCompleteScreen.GetComponent<MinigameCompleteScreen>().HandleScoreAndIceCream(score, iceCreamCones, minigameName);
        // XP is 1.5 per cone, rounded by Mathf.RoundToInt, which rounds halves to the even
        // integer: 3 cones give 4.5 and then 4, while 5 cones give 7.5 and then 8.
        AppManager.instance.GetLevelManager().UpdateXP(Mathf.RoundToInt(iceCreamCones * 1.5f));
    }

    public void RemoveMiniGameCompleteScreen()
    {
        closeButton.SetActive(true);
        miniGameCompleteScreen.SetActive(false);
    }

    public void RemoveKeepPlayingScreen()
    {
        AppManager.instance.GetUISoundsPlayer().ButtonClicked();
        closeButton.SetActive(true);
        keepPlayingScreen.SetActive(false);
    }

    public void OpenQuitScreen()
    {
        quitScreen.SetActive(true);
    }

    /// <summary>
    /// Virtual hook for resuming after the keep-playing ad; the base version only closes that
    /// screen.
    /// </summary>
    public virtual void KeepPlaying()
    {
        RemoveKeepPlayingScreen();
    }

    public virtual void Restart()
    {
        RemoveMiniGameCompleteScreen();
        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);
    }

    /// <summary>
    /// Restarts only when the sleep percentage is above 20. Otherwise it shows the ad offer when an
    /// ad is available, or else the candy offer; those lead on to PlayAdForEnergy or
    /// PayWithGemsToGetEnergy.
    /// </summary>
    public void TryToRestart()
    {
        // if has energy, 
        if (AppManager.instance.GetMeterManager().GetSleepPercentage() > 20)
        {
            Restart();
        }
        else if (AppManager.instance.GetFyberManager().GetIsAdAvailable())
        {
            cantPlayAdScreen.SetActive(true);
        }
        else
        {
            cantPlayCandyScreen.SetActive(true);
        }
    }

    public void ExitCantPlayAdScreen()
    {
        cantPlayAdScreen.SetActive(false);
    }

    public void ExitCantPlayCandyScreen()
    {
        cantPlayCandyScreen.SetActive(false);
    }

    public void AdCompleted()
    {
        Debug.Log("[MiniGameController] - AdCompleted");

        // True means the ad was started from the keep-playing screen through PlayAd; false means
        // it was started for energy through PlayAdForEnergy.
        if (keepPlayingAd)
        {
            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Keep playing minigame");
            KeepPlaying();
        }
        else
        {
            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("MiniGame Sleep");
            AppManager.instance.GetMeterManager().IncreaseSleep(50);
            Restart();
        }
    }

    public void PayWithGemsToGetEnergy()
    {
        // Restarts right after paying, with no sleep check like the one in TryToRestart.
        AppManager.instance.PayCandyForEnergy();
        Restart();
    }

    public void PlayAd()
    {
        Debug.Log("[MiniGameController] - PlayAd");
        keepPlayingAd = true;

        AppManager.instance.GetFyberManager().PlayAd(this);
    }

    public void PlayAdForEnergy()
    {
        Debug.Log("[MiniGameController] - PlayAdForEnergy");
        keepPlayingAd = false;

        AppManager.instance.GetFyberManager().PlayAd(this);
    }

    
    /// <summary>
    /// Writes the field and the label together, so the number shown matches the score later passed
    /// to the end screens.
    /// </summary>
    protected void SetScore(int s)
    {
        score = s;
        currentScoreText.text = s.ToString();
    }

    
    protected void SetCones(int s)
    {
        iceCreamCones = s;
        currentConesText.text = s.ToString();
    }
}

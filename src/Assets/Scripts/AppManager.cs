using UnityEngine;
using VoxelBusters.NativePlugins;

public class AppManager : MonoBehaviour
{
    public static AppManager instance;

    public static string language = "en-US";
    public static bool hasShownSaleScreenWhenOutOfCandy;
    public static bool showRedeemAnnounceScreen;
    public static bool pointAtARButton;

    private const int candyPriceForEnergy = 3;

    [SerializeField]
    private MeterManager meterManager;
    [SerializeField]
    private SmooshyManager smooshyManager;
    [SerializeField]
    private CostumeManager costumeManager;
    [SerializeField]
    private LevelManager levelManager;
    [SerializeField]
    private FoodManager foodManager;
    [SerializeField]
    private FyberManager fyberManager;
    [SerializeField]
    private BestieManager bestieManager;
    [SerializeField]
    private LocalisationManager localisationManager;
    [SerializeField]
    private CandyShopManager candyShopManager;
    [SerializeField]
    private DailyChallengeManager dailyChallengeManager;
    [SerializeField]
    private TimeManager timeManager;
    [SerializeField]
    private UISoundsPlayer uiSoundsPlayer;
    [SerializeField]
    private AnalyticsManager analyticsManager;

    private void Awake()
    {
        if (instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        InitialisePlayerPrefs();
    }

    private void InitialisePlayerPrefs()
    {
        if (!PlayerPrefs.HasKey("TutorialCompleted"))
        {
            PlayerPrefs.SetString("TutorialCompleted", "false");
        }
        InitialiseInt("Candy", 0);
        InitialiseInt("IceCreamCones", 0);
        InitialiseInt("musicOn", 1);
        InitialiseInt("notificationsOn", 1);

        meterManager.InitializeMeterPrefs();
        foodManager.InitialiseFoodPrefs();
        levelManager.InitialiseLevelPlayerPrefs();
        smooshyManager.InitialiseSmooshyPlayerPrefs();
        costumeManager.InitialiseCostumePlayerPrefs();
        bestieManager.InitialiseBestiePlayerPrefs();
        dailyChallengeManager.InitialiseDailyChallenge();

        PlayerPrefs.Save();
    }

    private void InitialiseInt(string key, int value)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    public void SetMusicMixerOn(bool isOn)
    {
        uiSoundsPlayer.SetMusicMuted(!isOn);
    }

    public void SignInGameServices()
    {
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
        {
            if (_success)
            {
                Debug.Log("[AppManager] - SignInGameServices: signed in");
            }
            else
            {
                Debug.Log("[AppManager] - SignInGameServices: not signed in: " + _error);
            }
        });
    }

    public void PayCandyForEnergy()
    {
        int candy = PlayerPrefs.GetInt("Candy");
        if (candy >= candyPriceForEnergy)
        {
            PlayerPrefs.SetInt("Candy", candy - candyPriceForEnergy);
            meterManager.IncreaseSleep(100);
        }
        else
        {
            Debug.Log("[AppManager] - PayCandyForEnergy: not enough candy");
        }
    }

    public MeterManager GetMeterManager()
    {
        return meterManager;
    }

    public SmooshyManager GetSmooshyManager()
    {
        return smooshyManager;
    }

    public CostumeManager GetCostumeManager()
    {
        return costumeManager;
    }

    public LevelManager GetLevelManager()
    {
        return levelManager;
    }

    public FoodManager GetFoodManager()
    {
        return foodManager;
    }

    public FyberManager GetFyberManager()
    {
        return fyberManager;
    }

    public BestieManager GetBestieManager()
    {
        return bestieManager;
    }

    public LocalisationManager GetLocalisationManager()
    {
        return localisationManager;
    }

    public CandyShopManager GetCandyShopManager()
    {
        return candyShopManager;
    }

    public DailyChallengeManager GetDailyChallengeManager()
    {
        return dailyChallengeManager;
    }

    public TimeManager GetTimeManager()
    {
        return timeManager;
    }

    public UISoundsPlayer GetUISoundsPlayer()
    {
        return uiSoundsPlayer;
    }

    public AnalyticsManager GetAnalyticsManager()
    {
        return analyticsManager;
    }
}

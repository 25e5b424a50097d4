/*
 * Keeps four 0-100 meters in PlayerPrefs: sleep (energy), hunger, smooshy happiness and bestie
 * happiness, plus a sleeping flag. On Start it applies the change for the time since the last
 * session, read from a TimeManager on the same object. It also starts a repeating hunger loss of 1
 * every 180 seconds. PutToSleep, WakeUp and UpdatePlayingMinigame swap the sleep meter's own timer
 * between gaining and losing. The happiness meters have no timer here and move only through
 * offline decay and the Increase methods.
 */
using UnityEngine;

public class MeterManager : MonoBehaviour
{
    private TimeManager timeManager;    
    protected bool isPlayingMinigame = false;

    /// <summary>
    /// Seconds per one-point change; gain applies while sleeping, and the loss interval is halved
    /// during a minigame.
    /// </summary>
    private const int secondsToGainOneEnergy = 54;

    private const int secondsToLoseOneEnergy = 24;
    private const int secondsToLoseOneHunger = 180;
    private const int secondsToLoseOneSmooshyHappiness = 120;
    private const int secondsToLoseOneBestieHappiness = 60;

    // Keys for PlayerPrefs
    private const string SLEEP_METER = "SleepMeter";
    private const string HUNGER_METER = "HungerMeter";
    private const string HAPPY_METER = "HappyMeter";
    private const string BESTIE_METER = "BestieMeter";

    private const string IS_SLEEPING = "isSleeping";

    void Awake()
    {
        timeManager = GetComponent<TimeManager>();
    }

    /// <summary>
    /// First-run defaults are 20 for sleep and 30 for the rest; stored values outside 0..100 are
    /// clamped back into range.
    /// </summary>
    public void InitializeMeterPrefs()
    {
        InitializeAndEnforceInRange(SLEEP_METER, 20);
        InitializeAndEnforceInRange(HUNGER_METER, 30);
        InitializeAndEnforceInRange(HAPPY_METER, 30);
        InitializeAndEnforceInRange(BESTIE_METER, 30);

        if(!PlayerPrefs.HasKey(IS_SLEEPING))
        {
            PlayerPrefs.SetString(IS_SLEEPING, "notSleeping");
        }
    }

    private void InitializeAndEnforceInRange(string s, int defaultValue)
    {
        if (!PlayerPrefs.HasKey(s))
        {
            PlayerPrefs.SetInt(s, defaultValue);
        }
        else if (PlayerPrefs.GetInt(s) > 100)
        {
            PlayerPrefs.SetInt(s, 100);
        }
        else if (PlayerPrefs.GetInt(s) < 0)
        {
            PlayerPrefs.SetInt(s, 0);
        }
    }

    private void Start()
    {
        CalculateMeterChanges();
    }

    public void CalculateMeterChanges()
    {
        AddEnergySinceLastPlayed();
        SubtractHungerSinceLastPlayed();
        DecreaseSmooshyHappinessSinceLastPlayed();
        DecreaseBestieHappinessSinceLastPlayed();

        // Hunger decreases over time
        if(!IsInvoking("DecreaseHungerOverTime"))
        {
            // The IsInvoking check stops repeated calls from stacking a second hunger timer; the
            // first loss comes 180 seconds after the call.
            InvokeRepeating("DecreaseHungerOverTime", secondsToLoseOneHunger, secondsToLoseOneHunger);
        }
        

    }

    private void DecreaseSleepOverTime()
    {
        if (GetSleepPercentage() > 0)
        {
            SetSleepPercentage(GetSleepPercentage() - 1);
        }
    }

    /// <summary>
    /// Each point gained while asleep also gives 1 XP; at 100 the timer keeps firing but changes
    /// nothing.
    /// </summary>
    private void IncreaseSleepOverTime()
    {
        if (GetSleepPercentage() < 100)
        {
            AppManager.instance.GetLevelManager().UpdateXP(1);
            SetSleepPercentage(GetSleepPercentage() + 1);
        }
    }


    /// <summary>
    /// Integer division truncates before RoundToInt, so partial intervals are dropped. Example
    /// after 1000 seconds away at 30 energy: asleep gains 1000/54 = 18 points and 18 XP, capped at
    /// 100 minus current. Awake loses 1000/24 = 41 and is clamped to 0.
    /// </summary>
    private void AddEnergySinceLastPlayed()
    {
        int timeSinceLastPlayedInSeconds = timeManager.GetTimeSinceLastTimePlayedInSeconds();
        int currentEnergy = GetSleepPercentage();

        // Check to see if the player closed the game whilst sleeping
        if (IsSleeping())
        {
            int energyGained = Mathf.RoundToInt(timeSinceLastPlayedInSeconds / secondsToGainOneEnergy);
            int maxEnergyGainCanReceive = 100 - currentEnergy;

            if(energyGained > maxEnergyGainCanReceive)
            {
                energyGained = maxEnergyGainCanReceive;
            }

            AppManager.instance.GetLevelManager().UpdateXP(energyGained);

            currentEnergy = currentEnergy + energyGained;
        }
        else
        {
            int energyLost = Mathf.RoundToInt(timeSinceLastPlayedInSeconds / secondsToLoseOneEnergy);

            currentEnergy = currentEnergy - energyLost;
        }
        if (currentEnergy > 100)
        {
            currentEnergy = 100;
        }
        else if (currentEnergy < 0)
        {
            currentEnergy = 0;
        }

        SetSleepPercentage(currentEnergy);
    }

    /// <summary>
    /// Replaces the loss timer with the gain timer, whose first gain comes 54 seconds later. The
    /// flag is stored as the key's own name, which IsSleeping compares against.
    /// </summary>
    public void PutToSleep()
    {
        CancelInvoke("DecreaseSleepOverTime");

        InvokeRepeating("IncreaseSleepOverTime", secondsToGainOneEnergy, secondsToGainOneEnergy);

        PlayerPrefs.SetString(IS_SLEEPING, IS_SLEEPING);
    }

    /// <summary>
    /// Cancels both sleep timers before starting the loss timer, so only one runs; the first loss
    /// comes 24 seconds later.
    /// </summary>
    public void WakeUp()
    {
        CancelInvoke("DecreaseSleepOverTime");

        CancelInvoke("IncreaseSleepOverTime");

        InvokeRepeating("DecreaseSleepOverTime", secondsToLoseOneEnergy, secondsToLoseOneEnergy);

        PlayerPrefs.SetString(IS_SLEEPING, "notSleeping");
    }

    /// <summary>
    /// Restarts the loss timer at 12 seconds (24 / 2 in integer math) during a minigame, or 24
    /// seconds otherwise; each restart delays the next loss by a full interval.
    /// </summary>
    public void UpdatePlayingMinigame(bool isPlayingMinigame)
    {
        Debug.Log("<MeterManager> - UpdatePlayingMinigame: " + isPlayingMinigame);

        CancelInvoke("DecreaseSleepOverTime");


        if (isPlayingMinigame)
        {
            InvokeRepeating("DecreaseSleepOverTime", secondsToLoseOneEnergy / 2, secondsToLoseOneEnergy / 2);
        }
        else
        {
            InvokeRepeating("DecreaseSleepOverTime", secondsToLoseOneEnergy, secondsToLoseOneEnergy);
        }
    }

    /// <summary>
    /// Adds energy directly and caps at 100; unlike the sleep timer it awards no XP.
    /// </summary>
    public void IncreaseSleep(int energyGained)
    {
        int currentEnergy = GetSleepPercentage();
        currentEnergy = currentEnergy + energyGained;

        if (currentEnergy > 100)
        {
            currentEnergy = 100;
        }

        SetSleepPercentage(currentEnergy);
    }

    // ------------------------------  Hunger --------------------------------------//
    public void IncreaseHungerMeter(int hungerGained)
    {
        int currentHunger = GetHungerPercentage();
        currentHunger = currentHunger + hungerGained;

        if (currentHunger > 100)
        {
            currentHunger = 100;
        }

        SetHungerPercentage(currentHunger);
    }

    private void DecreaseHungerOverTime()
    {
        if (GetHungerPercentage() > 0)
        {
            SetHungerPercentage(GetHungerPercentage() - 1);
        }
    }

    private void SubtractHungerSinceLastPlayed()
    {
        int timeSinceLastPlayedInSeconds = timeManager.GetTimeSinceLastTimePlayedInSeconds();
        // Example: 1000 seconds away removes 1000/180 = 5 hunger points, and the result is clamped
        // to 0..100.
        int hungerLost = Mathf.RoundToInt(timeSinceLastPlayedInSeconds / secondsToLoseOneHunger);

        int currentHunger = GetHungerPercentage() - hungerLost;

        if (currentHunger > 100)
        {
            currentHunger = 100;
        }
        else if (currentHunger < 0)
        {
            currentHunger = 0;
        }

        SetHungerPercentage(currentHunger);
    }

    // ------------------------------  Smooshy Happiness --------------------------------------//
    private void DecreaseSmooshyHappinessSinceLastPlayed()
    {
        int timeSinceLastPlayedInSeconds = timeManager.GetTimeSinceLastTimePlayedInSeconds();
        // Drops 1 per 120 seconds away, so 1000 seconds removes 8, floored at 0.
        int happinessLost = Mathf.RoundToInt(timeSinceLastPlayedInSeconds / secondsToLoseOneSmooshyHappiness);

        int currentSmooshyHappiness = GetSmooshyHappinessPercentage() - happinessLost;

        if (currentSmooshyHappiness < 0)
        {
            currentSmooshyHappiness = 0;
        }

        SetSmooshyHappinessPercentage(currentSmooshyHappiness);
    }

    public void IncreaseSmooshyHappiness(int happinessGained)
    {
        int currentHappiness = GetSmooshyHappinessPercentage();
        currentHappiness = currentHappiness + happinessGained;

        if (currentHappiness > 100)
        {
            currentHappiness = 100;
        }

        SetSmooshyHappinessPercentage(currentHappiness);
    }

    // ------------------------------  Bestie Happiness --------------------------------------//
    private void DecreaseBestieHappinessSinceLastPlayed()
    {
        int timeSinceLastPlayedInSeconds = timeManager.GetTimeSinceLastTimePlayedInSeconds();
        // Drops 1 per 60 seconds away, so 1000 seconds removes 16, floored at 0.
        int happinessLost = Mathf.RoundToInt(timeSinceLastPlayedInSeconds / secondsToLoseOneBestieHappiness);

        int currentBestieHappiness = GetBestieHappinessPercentage() - happinessLost;
        if (currentBestieHappiness < 0)
        {
            currentBestieHappiness = 0;
        }

        SetBestieHappinessPercentage(currentBestieHappiness);
    }

    public void IncreaseBestieHappiness(int happinessGained)
    {
        int currentHappiness = GetBestieHappinessPercentage();
        currentHappiness = currentHappiness + happinessGained;

        if (currentHappiness > 100)
        {
            currentHappiness = 100;
        }

        SetBestieHappinessPercentage(currentHappiness);
    }

    // ------------------------------  Energy Getters / Setters --------------------------------------//
    public int GetSleepPercentage()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the getters read 0 before
        // InitializeMeterPrefs runs.
        return PlayerPrefs.GetInt(SLEEP_METER);
    }

    private void SetSleepPercentage(int perc)
    {
        PlayerPrefs.SetInt(SLEEP_METER, perc);
    }

    // ------------------------------  Hunger Getters / Setters --------------------------------------//
    public int GetHungerPercentage()
    {
        return PlayerPrefs.GetInt(HUNGER_METER);
    }

    private void SetHungerPercentage(int perc)
    {
        PlayerPrefs.SetInt(HUNGER_METER, perc);
    }

    // ------------------------------  Smooshy Happiness Getters / Setters --------------------------------------//
    public int GetSmooshyHappinessPercentage()
    {
        return PlayerPrefs.GetInt(HAPPY_METER);
    }

    private void SetSmooshyHappinessPercentage(int perc)
    {
        PlayerPrefs.SetInt(HAPPY_METER, perc);
    }

    // ------------------------------  Bestie Happiness Getters / Setters --------------------------------------//
    public int GetBestieHappinessPercentage()
    {
        return PlayerPrefs.GetInt(BESTIE_METER);
    }

    private void SetBestieHappinessPercentage(int perc)
    {
        PlayerPrefs.SetInt(BESTIE_METER, perc);
    }

    public bool IsSleeping()
    {
        // Asleep only when the stored string equals "isSleeping"; "notSleeping" or any other value
        // reads as awake.
        return PlayerPrefs.GetString(IS_SLEEPING) == IS_SLEEPING;
    }

    public int GetSecondsToFullEnergy()
    {
        // Assumes the sleeping gain rate: at 70 energy, (100 - 70) * 54 = 1620 seconds.
        int secondsToFullEnergy = (100 - GetSleepPercentage()) * secondsToGainOneEnergy;
        return secondsToFullEnergy;
    }
}

/*
 * Runs one randomly chosen minigame challenge per day and keeps its id, target score, start time,
 * streak, completion flag and unclaimed-reward flag in PlayerPrefs, so it survives restarts.
 * InitialiseDailyChallenge has to run first because it fetches the TimeManager. Update only checks
 * for an expired day once that TimeManager is set. Minigames report results through
 * CheckIfChallengeCompleted, which raises the completion and reward flags, and CollectDailyReward
 * later pays out. The streak both raises the next target score and selects the reward tier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeManager : MonoBehaviour {
    /// <summary>
    /// Indexed by streak, 0 to 4. The first value is cones and the second is candies, so streak 2
    /// pays 20 cones and 1 candy.
    /// </summary>
    private readonly Dictionary<int, int[]> rewards = new Dictionary<int, int[]> {
        { 0, new int[] { 10, 0 } },
        { 1, new int[] { 15, 0 } },
        { 2, new int[] { 20, 1 } },
        { 3, new int[] { 25, 1 } },
        { 4, new int[] { 30, 2 } }
    };
    /// <summary>
    /// Each entry holds the display name, scene name, base score, score unit and variation in
    /// units. The getters cast by position, so the order and boxed types of these values must stay
    /// as they are.
    /// </summary>
    private readonly Dictionary<int, object[]> challenges = new Dictionary<int, object[]> {
        { 0, new object[] { "Flappy Smooshy", "scn_minigame_flappy-smooshy", 4, 1, 2 } },
        { 1, new object[] { "Smooshy Tower", "scn_minigame_bestie-tower", 8, 1, 3 } },
        { 2, new object[] { "Match3", "scn_minigame_match3", 500, 50, 5 } },
        { 3, new object[] { "Memory Smooshy", "scn_minigame_memory", 5, 1, 3 } },
        { 4, new object[] { "Taco Toss", "scn_minigame_taco-toss", 3, 1, 1 } },
        { 5, new object[] { "Bestie Drop", "scn_minigame_piano", 200, 10, 10 } }
    };
    private const string KEY_COMPLETED = "DailyChallenge_completed";
    private const string KEY_STREAK = "DailyChallenge_streak";
    private const string KEY_START_TIME = "DailyChallenge_startTime";
    private const string KEY_ID = "DailyChallenge_ID";
    private const string KEY_SCORE = "DailyChallenge_score";
    private const string KEY_REWARD_TO_COLLECT = "DailyChallenge_reward";
    /// <summary>
    /// 86400 seconds, one day.
    /// </summary>
    private const int CHALLENGE_DURATION = 24 * 60 * 60;
    private TimeManager time;
    private float timeElapsed;
    /// <summary>
    /// Not saved, so it is false on every app start and is reset whenever a new challenge is
    /// rolled.
    /// </summary>
    private bool shownDailyChallengeToday;

    public void InitialiseDailyChallenge() {
        time = GetComponent<TimeManager>();
        // A missing completion key marks a first run, so the streak and reward flag are seeded
        // together with it.
        if (!PlayerPrefs.HasKey(KEY_COMPLETED)) {
            PlayerPrefs.SetInt(KEY_COMPLETED, 0);
            PlayerPrefs.SetInt(KEY_STREAK, 0);
            PlayerPrefs.SetInt(KEY_REWARD_TO_COLLECT, 0);
        }
        // A missing or zero start time means no challenge exists yet. Otherwise the stored
        // challenge is kept unless its day has already ended.
        if (!PlayerPrefs.HasKey(KEY_START_TIME) ||
            PlayerPrefs.GetInt(KEY_START_TIME) == 0) {
            SetNewChallenge();
        } else {
            CheckIfDayHasPassed();
        }
        PrintDailyChallengeInfo();
    }

    void Update() {
        timeElapsed += Time.deltaTime;
        // Accumulates frame time and checks roughly once per second instead of on every frame.
        if (timeElapsed >= 1.0f) {
            if(time){
                CheckIfDayHasPassed();
            }
            timeElapsed = 0.0f;
        } //don't want to do it every frame
    }

    private void PrintDailyChallengeInfo() {
    }

    private void SetNewChallenge() {
        shownDailyChallengeToday = false;
        double currTime = AppManager.instance.GetTimeManager().GetCurrentTime(); // gets unix TIMESTAMP
        // The completion flag here still describes the challenge that is expiring, because it is
        // cleared only below. An incomplete challenge resets the streak; otherwise the streak
        // rises by one.
        if (PlayerPrefs.GetInt(KEY_COMPLETED) == 0 ||
            PlayerPrefs.GetInt(KEY_START_TIME) + 2 * CHALLENGE_DURATION < currTime) { // not completed, or a whole day was skipped
            PlayerPrefs.SetInt(KEY_STREAK, 0);
        } else {
            int currStreak = PlayerPrefs.GetInt(KEY_STREAK) + 1;
            if (currStreak > 4) currStreak = 4; // capped at index = [4]
            PlayerPrefs.SetInt(KEY_STREAK, currStreak);
        }
        PlayerPrefs.SetInt(KEY_COMPLETED, 0);
        PlayerPrefs.SetInt(KEY_REWARD_TO_COLLECT, 0);
        // Subtracting the seconds since local midnight from the current timestamp aligns each
        // challenge's start to midnight. At 14:30:00, 52200 seconds are subtracted.
        double secondsPassed = 0;
        secondsPassed += DateTime.Now.Hour * 3600;
        secondsPassed += DateTime.Now.Minute * 60;
        secondsPassed += DateTime.Now.Second;

        PlayerPrefs.SetInt(KEY_START_TIME, System.Convert.ToInt32(currTime - secondsPassed)); // gets midnight time
        // The integer overload of Random.Range excludes the maximum, so the id falls in 0 to 5.
        int challengeId = UnityEngine.Random.Range(0, challenges.Count); // set new challenge
        PlayerPrefs.SetInt(KEY_ID, challengeId);
        int challengeScore = 0;
        int scoreVariation = GetChallengeScoreVariation(challengeId);
        // The random offset is drawn within plus or minus half the variation, rounded to whole
        // units, then scaled. For Match3 the range is -2.5 to 2.5, which rounds to between -2 and
        // 2 units, times 50.
        scoreVariation = Mathf.RoundToInt(UnityEngine.Random.Range(scoreVariation * -0.5f, scoreVariation * 0.5f)) *
            GetChallengeScoreUnitValue(challengeId); //round to nearest 50 for Match3
        // Streak bonus equals variation times streak times unit. For Match3 at streak 2 that is 5
        // × 2 × 50 = 500, giving a target of 500 + (-100..100) + 500, or 900 to 1100.
        int streakScore = GetChallengeScoreVariation(challengeId) *
                            PlayerPrefs.GetInt(KEY_STREAK) *
                            GetChallengeScoreUnitValue(challengeId);
        challengeScore += GetChallengeBaseScore(challengeId);
        challengeScore += scoreVariation;
        challengeScore += streakScore;
        PlayerPrefs.SetInt(KEY_SCORE, challengeScore);
        PrintDailyChallengeInfo();
    }

    private void CheckIfDayHasPassed() {
        // Because the start is midnight, a new challenge is rolled on the first check after the
        // following midnight.
        if (PlayerPrefs.GetInt(KEY_START_TIME) + CHALLENGE_DURATION < time.GetCurrentTime()) {
            SetNewChallenge();
            PrintDailyChallengeInfo();
        }
    }

    public void CollectDailyReward() {
        // The reward flag is cleared before paying. Each currency is credited only if its key
        // already exists, at the tier for the current streak.
        PlayerPrefs.SetInt(KEY_REWARD_TO_COLLECT, 0);
        if (PlayerPrefs.HasKey("IceCreamCones")) // add cones
        {
            int cones = PlayerPrefs.GetInt("IceCreamCones");
            cones += GetRewardCones(PlayerPrefs.GetInt(KEY_STREAK));
            PlayerPrefs.SetInt("IceCreamCones", cones);
        }
        if (PlayerPrefs.HasKey("Candy")) // add candies
        {
            int candies = PlayerPrefs.GetInt("Candy");
            candies += GetRewardCandies(PlayerPrefs.GetInt(KEY_STREAK));
            PlayerPrefs.SetInt("Candy", candies);
        }
    }

    public void ChallengeCompleted() {
        AppManager.instance.GetAnalyticsManager().ReportDailyChallengeCompleted(GetStreak());
        PlayerPrefs.SetInt(KEY_COMPLETED, 1);
        PlayerPrefs.SetInt(KEY_REWARD_TO_COLLECT, 1);
    }

    public void CheckIfChallengeCompleted(int gameID, int gameScore) {
        // Only the first qualifying result counts. The challenge must be incomplete, the game id
        // must match, and the score must reach the stored target.
        if (PlayerPrefs.GetInt(KEY_COMPLETED) == 0 &&
            gameID == PlayerPrefs.GetInt(KEY_ID) &&
            gameScore >= PlayerPrefs.GetInt(KEY_SCORE)) { ChallengeCompleted(); }
    }

    public bool HasRewardToCollect() {
        return (PlayerPrefs.GetInt(KEY_REWARD_TO_COLLECT) == 1);
    }

    public bool HasCompleted() {
        return (PlayerPrefs.GetInt(KEY_COMPLETED) == 1);
    }

    public string GetTimeRemaining() {
        // Gives the seconds left until start plus one day, clamped at zero and shown as hours,
        // minutes and seconds.
        double timeDifference = PlayerPrefs.GetInt(KEY_START_TIME) + CHALLENGE_DURATION - time.GetCurrentTime();
        if (timeDifference < 00) { timeDifference = 0; }
        TimeSpan t = TimeSpan.FromSeconds(timeDifference);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
    }

    public string GetDescription() {
        return "Score " + PlayerPrefs.GetInt(KEY_SCORE) + " points" +
                " in " + GetChallengeName(PlayerPrefs.GetInt(KEY_ID));
    }

    public int GetID() {
        return PlayerPrefs.GetInt(KEY_ID);
    }

    public int GetScore() {
        return PlayerPrefs.GetInt(KEY_SCORE);
    }

    public int GetStreak() {
        return PlayerPrefs.GetInt(KEY_STREAK);
    }

    public int GetRewardCones(int currentStreak) {
        return rewards[currentStreak][0];
    }

    public int GetRewardCandies(int currentStreak) {
        return rewards[currentStreak][1];
    }

    public string GetChallengeName(int id) {
        return (string)challenges[id][0];
    }

    public string GetChallengeSceneName(int id) {
        return (string)challenges[id][1];
    }

    public int GetChallengeBaseScore(int id) {
        return (int)challenges[id][2];
    }

    public int GetChallengeScoreUnitValue(int id) {
        return (int)challenges[id][3];
    }

    public int GetChallengeScoreVariation(int id) {
        return (int)challenges[id][4];
    }

    public void SetShownDailyChallenge() {
        shownDailyChallengeToday = true;
    }

    public bool HasShownDailyChallengeToday() {
        return shownDailyChallengeToday;
    }

    public double GetStartTime() {
        return PlayerPrefs.GetInt(KEY_START_TIME);
    }
}

using System;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    private const string LAST_TIME_PLAYED = "LastTimePlayed";

    public double GetCurrentTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public void SaveLastTimePlayed()
    {
        PlayerPrefs.SetInt(LAST_TIME_PLAYED, Convert.ToInt32(GetCurrentTime()));
        PlayerPrefs.Save();
    }

    public int GetTimeSinceLastTimePlayedInSeconds()
    {
        if (!PlayerPrefs.HasKey(LAST_TIME_PLAYED))
        {
            return 0;
        }

        int seconds = Convert.ToInt32(GetCurrentTime()) - PlayerPrefs.GetInt(LAST_TIME_PLAYED);
        return Mathf.Max(seconds, 0);
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            SaveLastTimePlayed();
        }
        else
        {
            GetComponent<MeterManager>().CalculateMeterChanges();
            SaveLastTimePlayed();
        }
    }

    private void OnApplicationQuit()
    {
        SaveLastTimePlayed();
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    public void ReportTutorialStepCompleted(string step)
    {
        Report("tutorial_step_completed", "step", step);
    }

    public void ReportMinigamePlayed(string minigameName)
    {
        Report("minigame_played", "minigame", minigameName);
    }

    public void ReportAdPlayed(string placement)
    {
        Report("ad_played", "placement", placement);
    }

    public void ReportARModeStarted(string mode)
    {
        Report("ar_mode_started", "mode", mode);
    }

    public void ReportLevelUp(int level)
    {
        Report("level_up", "level", level);
    }

    public void ReportInAppPurchase(string currencyName, float price, string productId, int amount, string currencyCode, string purchaseData, string receipt)
    {
        int transactionNum = PlayerPrefs.GetInt("transaction_num") + 1;
        PlayerPrefs.SetInt("transaction_num", transactionNum);
        PlayerPrefs.Save();

        Analytics.CustomEvent("in_app_purchase", new Dictionary<string, object>
        {
            { "virtual_currency", currencyName },
            { "amount", amount },
            { "product_id", productId },
            { "price", price },
            { "currency_code", currencyCode },
            { "transaction_num", transactionNum }
        });
    }

    public void ReportCostumePurchased(int costumeId)
    {
        Report("costume_purchased", "costume", costumeId);
    }

    public void ReportDailyChallengeCompleted(int streak)
    {
        Report("daily_challenge_completed", "streak", streak);
    }

    public void ReportShopQuestionCorrect(string question)
    {
        Report("shop_question_correct", "question", question);
    }

    public void ReportShopQuestionIncorrect(string question)
    {
        Report("shop_question_incorrect", "question", question);
    }

    public void ReportNotificationClicked(string notificationType)
    {
        Report("notification_clicked", "type", notificationType);
    }

    private void Report(string eventName, string key, object value)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object> { { key, value } });
    }
}

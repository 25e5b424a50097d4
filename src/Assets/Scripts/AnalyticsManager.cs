// Sends the game's events to Unity Analytics as custom events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    public void ReportTutorialStepCompleted(string step)
    {
        Analytics.CustomEvent("tutorial_step_completed", new Dictionary<string, object> { { "step", step } });
    }

    public void ReportMinigamePlayed(string minigameName)
    {
        Analytics.CustomEvent("minigame_played", new Dictionary<string, object> { { "minigame", minigameName } });
    }

    public void ReportAdPlayed(string placement)
    {
        Analytics.CustomEvent("ad_played", new Dictionary<string, object> { { "placement", placement } });
    }

    public void ReportARModeStarted(string mode)
    {
        Analytics.CustomEvent("ar_mode_started", new Dictionary<string, object> { { "mode", mode } });
    }

    public void ReportLevelUp(int level)
    {
        Analytics.CustomEvent("level_up", new Dictionary<string, object> { { "level", level } });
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
        Analytics.CustomEvent("costume_purchased", new Dictionary<string, object> { { "costume", costumeId } });
    }

    public void ReportDailyChallengeCompleted(int streak)
    {
        Analytics.CustomEvent("daily_challenge_completed", new Dictionary<string, object> { { "streak", streak } });
    }

    public void ReportShopQuestionCorrect(string question)
    {
        Analytics.CustomEvent("shop_question_correct", new Dictionary<string, object> { { "question", question } });
    }

    public void ReportShopQuestionIncorrect(string question)
    {
        Analytics.CustomEvent("shop_question_incorrect", new Dictionary<string, object> { { "question", question } });
    }

    public void ReportNotificationClicked(string notificationType)
    {
        Analytics.CustomEvent("notification_clicked", new Dictionary<string, object> { { "type", notificationType } });
    }
}

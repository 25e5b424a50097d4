using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SmooshyShop : MonoBehaviour
{
    [SerializeField] GameObject normalSelectedPanel;
    [SerializeField] TextMeshProUGUI selectedName;
    [SerializeField] TextMeshProUGUI selectedPrice;
    [SerializeField] Image selectedImage;
    [SerializeField] GameObject selectedLock;

    // Opens the selected-item panel on a smooshy
    public void ShowSmooshy(int smooshyID)
    {
        SmooshyManager smooshyManager = AppManager.instance.GetSmooshyManager();
        PlayerPrefs.SetInt("SmooshyViewed_" + smooshyID, 1);
        ShowSelected(smooshyManager.GetName(smooshyID), smooshyManager.GetPrice(smooshyID), smooshyManager.GetSmooshySprite(smooshyID), smooshyManager.CheckIfSmooshyIsUnlocked(smooshyID));
    }

    // Opens the selected-item panel on a bestie
    public void ShowBestie(int bestieID)
    {
        BestieManager bestieManager = AppManager.instance.GetBestieManager();
        PlayerPrefs.SetInt("BestieViewed_" + bestieID, 1);
        ShowSelected(bestieManager.GetName(bestieID), bestieManager.GetPrice(bestieID), bestieManager.GetBestieSprite(bestieID), bestieManager.CheckIfBestieIsUnlocked(bestieID));
    }

    // A locked item (by level, or a combo bestie's besties) shows the lock
    private void ShowSelected(string itemName, int price, Sprite sprite, bool unlocked)
    {
        normalSelectedPanel.SetActive(true);
        selectedLock.SetActive(!unlocked);
        selectedName.text = itemName;
        selectedPrice.text = price.ToString();
        selectedImage.sprite = sprite;
    }

    // Back from the selected item to the shop's list
    public void NormalSelectedExitButtonPressed(bool playSound)
    {
        normalSelectedPanel.SetActive(false);

        if (playSound)
        {
            AppManager.instance.GetUISoundsPlayer().PopUpClosed();
        }
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SmooshyShop : MonoBehaviour
{
    [SerializeField] GameObject normalSelectedPanel;
    [SerializeField] TextMeshProUGUI selectedName;
    [SerializeField] TextMeshProUGUI selectedPrice;
    [SerializeField] Image selectedImage;

    // Opens the selected-item panel on a smooshy
    public void ShowSmooshy(int smooshyID)
    {
        SmooshyManager smooshyManager = AppManager.instance.GetSmooshyManager();
        PlayerPrefs.SetInt("SmooshyViewed_" + smooshyID, 1);
        ShowSelected(smooshyManager.GetName(smooshyID), smooshyManager.GetPrice(smooshyID), smooshyManager.GetSmooshySprite(smooshyID));
    }

    // Opens the selected-item panel on a bestie
    public void ShowBestie(int bestieID)
    {
        BestieManager bestieManager = AppManager.instance.GetBestieManager();
        PlayerPrefs.SetInt("BestieViewed_" + bestieID, 1);
        ShowSelected(bestieManager.GetName(bestieID), bestieManager.GetPrice(bestieID), bestieManager.GetBestieSprite(bestieID));
    }

    private void ShowSelected(string itemName, int price, Sprite sprite)
    {
        normalSelectedPanel.SetActive(true);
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

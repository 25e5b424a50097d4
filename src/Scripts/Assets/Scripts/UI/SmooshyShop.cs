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

    private int selectedID;
    private bool selectedIsBestie;

    // Opens the selected-item panel on a smooshy
    public void ShowSmooshy(int smooshyID)
    {
        SmooshyManager smooshyManager = AppManager.instance.GetSmooshyManager();
        PlayerPrefs.SetInt("SmooshyViewed_" + smooshyID, 1);
        selectedID = smooshyID;
        selectedIsBestie = false;
        ShowSelected(smooshyManager.GetName(smooshyID), smooshyManager.GetPrice(smooshyID), smooshyManager.GetSmooshySprite(smooshyID), smooshyManager.CheckIfSmooshyIsUnlocked(smooshyID));
    }

    // Opens the selected-item panel on a bestie
    public void ShowBestie(int bestieID)
    {
        BestieManager bestieManager = AppManager.instance.GetBestieManager();
        PlayerPrefs.SetInt("BestieViewed_" + bestieID, 1);
        selectedID = bestieID;
        selectedIsBestie = true;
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

    // The selected item's button: an owned item is equipped (a smooshy comes out of the loot box), an unlocked one is bought
    // for its price in its currency (none for a free combo bestie), short of it the out-of-currency pop-up shows
    public void NormalSelectedBuyButtonPressed()
    {
        SmooshyManager smooshyManager = AppManager.instance.GetSmooshyManager();
        BestieManager bestieManager = AppManager.instance.GetBestieManager();
        UIManager uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        string item = selectedIsBestie ? "Bestie" : "Smooshy";
        string currency = selectedIsBestie ? bestieManager.GetBestieType(selectedID) : smooshyManager.GetSmooshyType(selectedID);
        int price = selectedIsBestie ? bestieManager.GetPrice(selectedID) : smooshyManager.GetPrice(selectedID);
        bool unlocked = selectedIsBestie ? bestieManager.CheckIfBestieIsUnlocked(selectedID) : smooshyManager.CheckIfSmooshyIsUnlocked(selectedID);

        if (PlayerPrefs.GetInt(item + "_" + selectedID) == 1)
        {
            PlayerPrefs.SetInt("Equipped" + item, selectedID);
            uiManager.CloseSmooshyShop();
            if (selectedIsBestie)
            {
                uiManager.InstantiateBestie(selectedID);
            }
            else
            {
                uiManager.smooshy.SetActive(false);
                Instantiate(uiManager.lootBox, uiManager.smooshyPositions[uiManager.currentSmooshyPosition].transform.position, uiManager.lootBox.transform.rotation).GetComponent<LootBox>().SetSmooshyID(selectedID);
            }
        }
        else if (unlocked && PlayerPrefs.GetInt(currency) < price)
        {
            if (currency == "Candy")
            {
                uiManager.ShowOutOfCandyPopUp(true);
            }
            else
            {
                uiManager.ShowOutOfConesPopUp(true, price, null);
            }
        }
        else if (unlocked)
        {
            if (currency != "")
            {
                PlayerPrefs.SetInt(currency, PlayerPrefs.GetInt(currency) - price);
            }
            PlayerPrefs.SetInt(item + "_" + selectedID, 1);
        }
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

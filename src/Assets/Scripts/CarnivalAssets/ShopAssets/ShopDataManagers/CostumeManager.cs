/*
 * Costume catalogue keyed by id, with unlock state under "Costume_" plus the id and the worn
 * costume under "EquippedCostume" in PlayerPrefs. Costumes are bought with candy.
 * TryToPurchaseCostume records the pending id and checks the balance, then PurchaseCostume unlocks
 * and equips it, mirrors the unlock to cloud storage, reports analytics and triggers the
 * customisation screen's celebration. Equipping and buying share UpdateCostumePlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CostumeManager : MonoBehaviour
{
    public GameObject[] costumePrefabs;

    readonly Dictionary<int, string> names = new Dictionary<int, string > {
        {0, "Empty"},
        {1, "Headphones"},
        {2, "Superhero"},
        {3, "Pirate"},
        {4, "Bumblebee"},
        {5, "Disco"},
    };

    readonly Dictionary<int, string> descriptions = new Dictionary<int, string> {
        {0, "desc"},
        {1, "desc"},
        {2, "desc"},
        {3, "desc"},
        {4, "desc"},
        {5, "desc"},
    };

    readonly Dictionary<int, int> prices = new Dictionary<int, int> {
        {0, 10},
        {1, 10},
        {2, 20},
        {3, 30},
        {4, 30},
        {5, 50},
    };

    

    /// <summary>
    /// -1 means no purchase is pending. PurchaseCostume reads this field, so TryToPurchaseCostume
    /// has to set it before calling.
    /// </summary>
    private int costumeToBePurchased = -1;
    
    public string GetName(int id)
    {
        return names[id];
    }

    public string GetDescription(int id)
    {
        return descriptions[id];
    }

    public int GetPrice(int id)
    {
        return prices[id];
    }

    public void InitialiseCostumePlayerPrefs()
    {
        // Every costume, id 0 included, starts locked. Keys that already exist are left untouched.
        foreach (KeyValuePair<int, string> entry in names)
        {
            if (!PlayerPrefs.HasKey("Costume_" + entry.Key))
            {
                PlayerPrefs.SetInt("Costume_" + entry.Key, 0);
            }
        }
        if (!PlayerPrefs.HasKey("EquippedCostume"))
        {
            PlayerPrefs.SetInt("EquippedCostume", 0);
        }
    }

    public List<string> GetCostumeUnlockKeys()
    {
        List<string> costumeKeys = new List<string>();
        foreach (KeyValuePair<int, string> entry in names)
        {
            costumeKeys.Add("Costume_" + entry.Key);
        }
        return costumeKeys;
    }

    public GameObject GetCostumePrefab(int id)
    {
        return costumePrefabs[id];
    }

    /// <summary>
    /// The count comes from the names table, not from the prefab array.
    /// </summary>
    public int getCostumeLength()
    {
        return names.Count;
    }

    public void EquipCostume(int costumeId)
    {
       UpdateCostumePlayerPrefs(costumeId);
    }

    public void TryToPurchaseCostume(int costumeId)
    {
        costumeToBePurchased = costumeId;
        int cost = GetPrice(costumeId);
        // Without a "Candy" key nothing happens at all. With enough candy, the costume is granted
        // and then the price is deducted in the same call.
        if (PlayerPrefs.HasKey("Candy"))
        {
            int totalCandies = PlayerPrefs.GetInt("Candy");
            if (totalCandies >= cost)
            {
                PurchaseCostume();
                totalCandies -= cost;
                PlayerPrefs.SetInt("Candy", totalCandies);
            }
            else
            {
                // When candy is short, the UI manager is found by tag to show the out-of-candy
                // popup.
                UIManager uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                uiManager.ShowOutOfCandyPopUp(true);
            }
        }
    }

    public void PurchaseCostume()
    {
        UpdateCostumePlayerPrefs(costumeToBePurchased);
        NPBinding.CloudServices.SetLong("Costume_" + costumeToBePurchased, 1);
        NPBinding.CloudServices.Synchronise();
        AppManager.instance.GetAnalyticsManager().ReportCostumePurchased(costumeToBePurchased);
        // Resets the pending id only after it has been saved, synced and reported.
        costumeToBePurchased = -1;
        CustomizationUIManager customizationUIManager = GameObject.FindObjectOfType<CustomizationUIManager>();
        customizationUIManager.CelebrateAfterPurchase();
        
    }

    void UpdateCostumePlayerPrefs(int costumeId)
    {
        // Ids with no "Costume_" key are ignored, so the local prefs change only after
        // InitialiseCostumePlayerPrefs has created the keys.
        if (PlayerPrefs.HasKey("Costume_" + costumeId))
        {
            Debug.Log("UpdateCostumePlayerPrefs unlock and equip costumeID:" + costumeId);
            PlayerPrefs.SetInt("Costume_" + costumeId, 1);
            PlayerPrefs.SetInt("EquippedCostume", costumeId);
        }
    }
}

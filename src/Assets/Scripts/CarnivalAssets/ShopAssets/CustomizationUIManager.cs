using TMPro;
using UnityEngine;

public class CustomizationUIManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI costumeNameLabel;
    [SerializeField] private TextMeshProUGUI costumePriceLabel;
    [SerializeField] private GameObject buyButton;
    [SerializeField] private ParticleSystem celebrationParticles;

    private int selectedCostume;

    // A costume button: the smooshy puts on an owned costume that fits it, the others are offered for candy
    public void SelectCostume(int costumeID)
    {
        CostumeManager costumeManager = AppManager.instance.GetCostumeManager();
        selectedCostume = costumeID;
        costumeNameLabel.text = costumeManager.GetName(costumeID);
        costumePriceLabel.text = costumeManager.GetPrice(costumeID).ToString();

        bool owned = costumeID == 0 || PlayerPrefs.GetInt("Costume_" + costumeID) == 1;
        buyButton.SetActive(!owned);

        if (owned && FitsEquippedSmooshy(costumeID))
        {
            costumeManager.EquipCostume(costumeID);
            GetSmooshy().SetCostume(costumeID);
        }
    }

    public void BuyButtonPressed()
    {
        AppManager.instance.GetCostumeManager().TryToPurchaseCostume(selectedCostume);
    }

    // CostumeManager has unlocked and equipped the costume
    public void CelebrateAfterPurchase()
    {
        buyButton.SetActive(false);
        celebrationParticles.Play();

        SmooshyMushy smooshy = GetSmooshy();
        if (FitsEquippedSmooshy(PlayerPrefs.GetInt("EquippedCostume")))
        {
            smooshy.SetCostume(PlayerPrefs.GetInt("EquippedCostume"));
        }
        smooshy.SetState(SmooshyState.Happy);
    }

    private bool FitsEquippedSmooshy(int costumeID)
    {
        SmooshyManager smooshyManager = AppManager.instance.GetSmooshyManager();
        return System.Array.IndexOf(smooshyManager.GetCompatibleCostumes(smooshyManager.GetEquippedSmooshy()), costumeID) >= 0;
    }

    private SmooshyMushy GetSmooshy()
    {
        return GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>().smooshy.GetComponent<SmooshyMushy>();
    }
}

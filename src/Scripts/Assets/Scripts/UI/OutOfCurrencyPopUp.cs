/*
 * Pop-up for running out of candy or cones, whose buttons route to whichever controller the scene
 * holds: the UIManager when one exists, otherwise the MiniGameController. Awake looks both up
 * once, and every handler checks the UIManager first. Callers fill the cost labels through the two
 * Setup methods before showing the pop-up. Closing the out-of-candy variant can chain into the
 * sale pop-up once per session-wide static flag.
 */
using TMPro;
using UnityEngine;

public class OutOfCurrencyPopUp : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI candyCost;
    [SerializeField] TextMeshProUGUI missingCones;
    [SerializeField] TextMeshProUGUI outOfConesCandyRequired;
    
    private UIManager uiManager;
    private MiniGameController gameController;

    void Awake()
    {
        // Either lookup may return null depending on the scene, which is why each handler tests
        // the reference before use.
        uiManager = FindObjectOfType<UIManager>();
        gameController = FindObjectOfType<MiniGameController>();
    }

    public void ExitPopup()
    {
        AppManager.instance.GetUISoundsPlayer().PopUpClosed();
        gameObject.SetActive(false);
        // The discount pop-up appears only for the pop-up object with this exact name, while a
        // sale is on, and only once, because the static flag on AppManager is set before showing
        // it.
        if (gameObject.name == "pre_ui_smooshyOutOfCandyPopUp" && AppManager.instance.GetCandyShopManager().GetIsSaleOn() && !AppManager.hasShownSaleScreenWhenOutOfCandy && uiManager)
        {
            AppManager.hasShownSaleScreenWhenOutOfCandy = true;
           uiManager.discountPopUp.SetActive(true); 
        }
    }

    public void PlayAd()
    {
        AppManager.instance.GetUISoundsPlayer().ButtonClicked();
        // The pop-up is hidden before the ad starts, whichever controller plays it.
        gameObject.SetActive(false);
        if (uiManager)
        {
            Debug.Log("[OutOfCurrencyPopUp] - PlayAd 1");
            uiManager.PlayAd();
        }
        else if (gameController)
        {
            Debug.Log("[OutOfCurrencyPopUp] - PlayAd 2");

            gameController.PlayAdForEnergy();
        }
    }

    public void UseCandyButton()
    {
        if (uiManager)
        {
            uiManager.PayWithGemsToGetEnergy();
        }
        else if (gameController)
        {
            gameController.PayWithGemsToGetEnergy();
        }
        gameObject.SetActive(false);
    }
    
    public void PayForSleepWithCandy()
    {
        if (uiManager)
        {
            // During the tutorial (stored string "false"), the tutorial is advanced before the
            // payment runs.
            if (PlayerPrefs.GetString("TutorialCompleted") == "false")
            {
                uiManager.tutorialManager.NextTutorialStep();
                gameObject.SetActive(false);
            }
            uiManager.PayWithGemsToGetEnergy();
        }

        gameObject.SetActive(false);
    }

    public void GoToShopPressed()
    {
        if (uiManager)
        {
            uiManager.SwitchAdditionalScreen("CandyShopScreen");
            uiManager.smooshyShopScreen.GetComponent<SmooshyShop>().NormalSelectedExitButtonPressed(false);
        }
        else if (gameController)
        {
        }
    }

    public void SetupPayWithCandyInsteadPopUp(int candyCost, int missingCones)
    {
        // The parameters shadow the label fields, so "this." selects the labels.
        this.candyCost.text = candyCost.ToString();
        this.missingCones.text = missingCones.ToString();
    }

    public void SetupCandyRequired(int candyCost)
    {
        outOfConesCandyRequired.text = candyCost.ToString();
    }

    public void GoToShopFromOutOfCones()
    {
        // Switching to the shop first and then closing means ExitPopup can still open the discount
        // pop-up over the shop.
        GoToShopPressed();
        ExitPopup();
    }
}

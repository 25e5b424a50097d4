/*
 * Confirmation step reached after the parental question is answered correctly; accepting buys the
 * product the candy shop manager has stored as billingProductToBuy, and both buttons return to the
 * candy shop.
 */
using UnityEngine;

public class ParentalAgreementScreen : MonoBehaviour
{
    private UIManager uiManager;

    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    public void OnAcceptButton()
    {
        Debug.Log("on accept button");
        AppManager.instance.GetCandyShopManager().BuyItem(AppManager.instance.GetCandyShopManager().billingProductToBuy);
        CloseScreen();
    }

    public void CloseScreen()
    {
        uiManager.SwitchAdditionalScreen("CandyShopScreen");
    }
}

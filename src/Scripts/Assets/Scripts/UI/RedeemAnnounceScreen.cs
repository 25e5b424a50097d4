/*
 * Announcement screen for redeem codes: the close button dismisses it as a pop-up, and the redeem
 * button opens RedeemScreen.
 */
using UnityEngine;

public class RedeemAnnounceScreen : MonoBehaviour
{
    private UIManager uiManager;

    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    public void CloseScreen()
    {
        uiManager.ClosePopUpUI(true);
    }

    public void OnRedeemButtonPressed()
    {
        uiManager.SwitchAdditionalScreen("RedeemScreen");
    }
}

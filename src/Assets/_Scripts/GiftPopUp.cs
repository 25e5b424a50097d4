/*
 * Plays an ad through the Fyber manager, passing itself as the last argument. OnGift hides the
 * pop-up, then tells the UI manager the gift was given.
 */
using UnityEngine;

public class GiftPopUp : MonoBehaviour
{
    UIManager uiManager;
    // Start is called before the first frame update
    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    public void PlayAd()
    {
        AppManager.instance.GetFyberManager().PlayAd(null, null, null, null, this);
    }

    public void OnGift()
    {
        ClosePopUp();

        uiManager.OnGiftGiven();
    }

    public void ClosePopUp()
    {
        gameObject.SetActive(false);
    }
}

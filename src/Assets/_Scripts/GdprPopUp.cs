/*
 * Stores the consent answer as "true" or "false" under the GDPR key, writes prefs to disk,
 * advances the tutorial one step and hides the pop-up.
 */
using UnityEngine;

public class GdprPopUp : MonoBehaviour
{

    UIManager uiManager;
    // Start is called before the first frame update
    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    public void NoButtonPressed()
    {
        PlayerPrefs.SetString("GDPR", "false");

        Close();
    }

    public void YesButtonPressed()
    {
        PlayerPrefs.SetString("GDPR", "true");

        Close();
        
    }

    private void Close()
    {
        PlayerPrefs.Save();

        uiManager.tutorialManager.NextTutorialStep();
        
        gameObject.SetActive(false);
    }

}

using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    [SerializeField] private GameObject happyBackground;
    [SerializeField] private GameObject hungerBackground;
    [SerializeField] private GameObject sleepBackground;
    [SerializeField] private GameObject bestieBackground;
    [SerializeField] private GameObject customizationBackground;

    // Shows the background of the room with that screen name ("HappyScreen", "HungerScreen", ...) and hides the others
    public void ChangeBackground(string screenName)
    {
        happyBackground.SetActive(screenName == "HappyScreen");
        hungerBackground.SetActive(screenName == "HungerScreen");
        sleepBackground.SetActive(screenName == "SleepScreen");
        bestieBackground.SetActive(screenName == "BestieScreen");
        customizationBackground.SetActive(screenName == "CustomizationScreen");
    }
}

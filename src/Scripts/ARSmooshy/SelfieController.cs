using UnityEngine;
using UnityEngine.SceneManagement;

public class SelfieController : MonoBehaviour
{
    public delegate void OnScreenshotTakenDelegate();

    [SerializeField]
    private GameObject gamePanel = null;
    [SerializeField]
    private GameObject screenshotPanel = null;
    [SerializeField]
    private GameObject captureButton = null;

    private SSPreviewAndSave ssPreviewAndSave = null;
    private MyNativeShare myNativeShare = null;

    private GameObject smooshy;

    public OnScreenshotTakenDelegate onScreenshotTakenMethod;

    private void Start()
    {
        onScreenshotTakenMethod = OnScreenshotTaken;
        ssPreviewAndSave = GetComponent<SSPreviewAndSave>();
        myNativeShare = GetComponent<MyNativeShare>();

        smooshy = Instantiate(AppManager.instance.GetSmooshyManager().GetSmooshyPrefab(AppManager.instance.GetSmooshyManager().GetEquippedSmooshy()));
        smooshy.GetComponent<SmooshyMushy>().SetCostume(PlayerPrefs.GetInt("EquippedCostume"));

        captureButton.SetActive(AppManager.instance.GetCandyShopManager().GetHasBoughtBefore());
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("scn_master");
    }

    public void OnScreenshotButtonPressed()
    {
        gamePanel.SetActive(false);

        ssPreviewAndSave.TakeScreenshot(onScreenshotTakenMethod);
    }

    public void OnScreenshotTaken()
    {
        smooshy.GetComponent<SmooshyMushy>().SetInvisible(true);
        screenshotPanel.SetActive(true);
    }

    public void OnCancelButtonPressed()
    {
        gamePanel.SetActive(true);

        smooshy.GetComponent<SmooshyMushy>().SetInvisible(false);

        screenshotPanel.SetActive(false);
    }

    public void OnShareButtonPressed()
    {
        myNativeShare.Share(Application.persistentDataPath + "/MyScreenshot.png");
    }

    public void OnSaveButtonPressed()
    {
        ssPreviewAndSave.SaveScreenshot();

        OnCancelButtonPressed();
    }
}

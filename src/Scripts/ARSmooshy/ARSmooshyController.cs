/*
 * Runs the AR placement flow for the player's equipped smooshy. Start spawns it hidden under this
 * object. During setup, Update casts a ray from the screen centre and reveals the smooshy and the
 * place panel once it hits something. InitGame locks placement by turning plane detection off and
 * hiding the planes it finds. ResetToSetupMenu reverses that. The two return methods destroy the
 * collected planes before loading scn_master, and the screenshot handlers swap panels and the
 * smooshy's visibility around a capture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ARSmooshyController : MonoBehaviour
{
    [SerializeField]
    private GameObject gamePanel = null;
    [SerializeField]
    private GameObject setupPanel = null;
    [SerializeField]
    private GameObject generatePlanes = null;
    [SerializeField]
    private GameObject placePanel = null;
    [SerializeField]
    private GameObject bottomPanel = null;
    [SerializeField]
    private GameObject screenshotPanel = null;
    [SerializeField]
    private GameObject captureButton = null;
    [SerializeField]
    private MyUnityARCameraManager myUnityARCameraManager = null;

    /// <summary>
    /// Both helpers are fetched in Start from this same GameObject, so it must carry an
    /// SSPreviewAndSave and a MyNativeShare component.
    /// </summary>
    private SSPreviewAndSave ssPreviewAndSave = null;
    private MyNativeShare myNativeShare = null;

    private GameObject smooshy;
    private bool inGame;
    /// <summary>
    /// While true, Update casts the placement ray every frame; InitGame clears it and
    /// ResetToSetupMenu sets it again.
    /// </summary>
    private bool inSetup;

    public SelfieController.OnScreenshotTakenDelegate onScreenshotTakenMethod;

    private ARCoreController arCoreController;
    /// <summary>
    /// Holds the planes tagged ARPlane for hiding, reshowing and destroying;
    /// ShowGeneratedPlanes(true) empties it after reactivating them.
    /// </summary>
    private List<GameObject> generatedPlanes = new List<GameObject>();

    // The maximum distance for a valid raycast hit.
    private float maxRayDistance = 30.0f;
    // The layer that raycasts should target.
    private LayerMask collisionLayer = (1 << 10);  

    private void Start()
    {
        //use a delegate to wait for screenshot
        onScreenshotTakenMethod = OnScreenshotTaken;
        ssPreviewAndSave = GetComponent<SSPreviewAndSave>();
        myNativeShare = GetComponent<MyNativeShare>();

        inSetup = true;
        setupPanel.SetActive(true);
        bottomPanel.SetActive(true);

        //load player equipped costume
        smooshy = Instantiate(AppManager.instance.GetSmooshyManager().GetSmooshyPrefab(AppManager.instance.GetSmooshyManager().GetEquippedSmooshy()));
        // PlayerPrefs.GetInt returns 0 when EquippedCostume was never saved, so a new player gets
        // costume index 0.
        smooshy.GetComponent<SmooshyMushy>().SetCostume(PlayerPrefs.GetInt("EquippedCostume"));
        smooshy.transform.parent = transform;
        smooshy.transform.localPosition = Vector3.zero;
        // Parenting and zeroing the position puts the smooshy at this object's origin, at five
        // times its prefab scale in local space.
        smooshy.transform.localScale = new Vector3(5f, 5f, 5f);

        // It stays hidden until the setup raycast in Update first hits a surface.
        smooshy.SetActive(false);

        // Only players whom the candy shop reports as having bought before get the capture button.
        if (AppManager.instance.GetCandyShopManager().GetHasBoughtBefore())
        {
            captureButton.SetActive(true);

        }
        else
        {
            captureButton.SetActive(false);
        }
    }

    private void Update()
    {
        if (inSetup)
        {
            //center of screen
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            // Any collider within maxRayDistance (30 units) counts, since no layer mask is passed.
            // Once a hit shows the smooshy and the place panel, nothing here hides them again on
            // later frames while still in setup.
            if (Physics.Raycast(ray, out RaycastHit hit, maxRayDistance))
            {
                smooshy.SetActive(true);
                bottomPanel.SetActive(false);
                placePanel.SetActive(true);

                Debug.Log(string.Format("x:{0:0.######} y:{1:0.######} z:{2:0.######}", transform.parent.position.x, transform.parent.position.y, transform.parent.position.z));
            }
        }

    }
    public void SetARCoreController(ARCoreController _arCoreController)
    {
        arCoreController = _arCoreController;
    }


    /// <summary>
    /// Called when placement is accepted. Each of the three AR helpers is checked before use, so
    /// the scene may assign any of them or none.
    /// </summary>
    public void InitGame()
    {
        inSetup = false;

        //dont rebuild AR while the game is going on if android
        if (myUnityARCameraManager)
        {
            myUnityARCameraManager.PlaneDetectionOff();
        }
        if (generatePlanes)
        {
            generatePlanes.SetActive(false);
        }
        if (arCoreController)
        {
            arCoreController.SetIsGameWorldPlaced(true);
        }

        smooshy.SetActive(true);

        setupPanel.SetActive(false);
        gamePanel.SetActive(true);


        //hide generated planes after
        GameObject[] foundPlanes = GameObject.FindGameObjectsWithTag("ARPlane");
        // FindGameObjectsWithTag returns only active objects, so planes that are already hidden
        // are not collected a second time.
        for (int i = 0; i < foundPlanes.Length; i++)
        {
            generatedPlanes.Add(foundPlanes[i]);
        }

        ShowGeneratedPlanes(false);


        inGame = true;
    }

    /// <summary>
    /// Sets every collected plane active or inactive. Hiding keeps the list so the planes can later
    /// be reshown or destroyed. Showing clears it, because the reactivated planes will be found
    /// again by tag on the next InitGame.
    /// </summary>
    private void ShowGeneratedPlanes(bool b)
    {
        for (int i = 0; i < generatedPlanes.Count; i++)
        {
            generatedPlanes[i].SetActive(b);
        }

        if (b)
        {
            generatedPlanes.Clear();
        }
    }

    /// <summary>
    /// Undoes InitGame: detection is back on, the world is no longer placed, and the planes are
    /// reshown. The smooshy stays hidden until the setup ray hits again.
    /// </summary>
    public void ResetToSetupMenu()
    {
        inGame = false;
        inSetup = true;

        //start detecting planes
        if (myUnityARCameraManager)
        {
            myUnityARCameraManager.PlaneDetectionOn();
        }
        if (generatePlanes)
        {
            generatePlanes.SetActive(true);
        }
        if (arCoreController)
        {
            arCoreController.SetIsGameWorldPlaced(false);
        }
        
        smooshy.SetActive(false);
        //show generated planes
        ShowGeneratedPlanes(true);
        setupPanel.SetActive(true);
        gamePanel.SetActive(false);
    }

    public void ReturnToMainMenuFromSetup()
    {
        if (myUnityARCameraManager)
        {
            myUnityARCameraManager.PlaneDetectionOff();
        }
        if (generatePlanes)
        {
            generatePlanes.SetActive(false);
        }

        //hide generated planes before changing scenes
        GameObject[] foundPlanes = GameObject.FindGameObjectsWithTag("ARPlane");
        for (int i = 0; i < foundPlanes.Length; i++)
        {
            generatedPlanes.Add(foundPlanes[i]);
        }

        ShowGeneratedPlanes(false);

        // The list is copied to an array and destroyed from the end. Destroy takes effect at the
        // end of the frame, and the list is not cleared because the scene is replaced right after.
        GameObject[] arplanes = generatedPlanes.ToArray();
        for (int i = arplanes.Length - 1; i >= 0; i--)
        {
            //destory all planes
            Destroy(arplanes[i].gameObject);
        }

        if (myUnityARCameraManager)
        {
            myUnityARCameraManager.ResetScene();
        }
        // LoadScene in its default single mode replaces this scene; ResetScene on the camera
        // manager runs before it.
        SceneManager.LoadScene("scn_master");
    }

    /// <summary>
    /// Unlike the setup path, this does no tag search; it destroys only the planes that InitGame
    /// collected and hid.
    /// </summary>
    public void ReturnToMainMenuFromGame()
    {
        GameObject[] arplanes = generatedPlanes.ToArray();
        for (int i = arplanes.Length - 1; i >= 0; i--)
        {
            //destory all planes
            Destroy(arplanes[i].gameObject);
        }

        if (myUnityARCameraManager)
        {
            myUnityARCameraManager.ResetScene();
        }
        SceneManager.LoadScene("scn_master");
    }

    public void OnScreenshotButtonPressed()
    {
        // The game UI is hidden first so it is not in the capture; the callback passed on is the
        // OnScreenshotTaken delegate stored in Start.
        gamePanel.SetActive(false);

        AppManager.instance.GetAnalyticsManager().ReportARModeStarted("screenshot_taken");

        ssPreviewAndSave.TakeScreenshot(onScreenshotTakenMethod);
    }

    /// <summary>
    /// Hides the smooshy and shows the preview panel; OnCancelButtonPressed reverses both and
    /// restores the game panel.
    /// </summary>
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

        // Shares MyScreenshot.png from persistentDataPath; nothing here checks that the file
        // exists.
        myNativeShare.Share(Application.persistentDataPath + "/MyScreenshot.png");

    }

    public void OnSaveButtonPressed()
    {
        ssPreviewAndSave.SaveScreenshot();

        // Saving closes the preview the same way cancelling does.
        OnCancelButtonPressed();
    }

    public void Dance()
    {
        AppManager.instance.GetAnalyticsManager().ReportARModeStarted("dance_time");
        AppManager.instance.GetUISoundsPlayer().PlayDanceMusic();
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Dance1, false);
        Debug.Log("Start Dance");
    }

}

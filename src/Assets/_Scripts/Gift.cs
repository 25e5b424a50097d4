/*
 * Shows the gift model and collider only while an ad is available, a gift ad may be shown, the
 * tutorial is completed and the minigame button is active. Otherwise both are hidden. A tap opens
 * the video-for-gift pop-up when no other pop-up is open.
 */
using UnityEngine;

public class Gift : MonoBehaviour
{
    private GameObject model;
    private BoxCollider boxCollider;

    UIManager uiManager;
    // Start is called before the first frame update
    void Start()
    {
        model = transform.GetChild(0).gameObject;
        boxCollider = GetComponent<BoxCollider>();

        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (AppManager.instance.GetFyberManager().GetIsAdAvailable() 
            && AppManager.instance.GetFyberManager().CanShowGiftAd() 
            && PlayerPrefs.GetString("TutorialCompleted") == "true"
            &&
            uiManager.playMinigameButton.activeInHierarchy
        ) {
            model.SetActive(true);
            // The collider follows the model, so the raycast can only hit the gift while it is
            // visible.
            boxCollider.enabled = true;

            if(GetIsTapped() && uiManager.NoPopUpsOpen())
            {
                ShowPopUp();
            }

        } else {
            model.SetActive(false);
            boxCollider.enabled = false;
        }

    }

    bool GetIsTapped()
    {
        

        // A tap is a release of Fire1; the main camera's ray hit counts when the hit object's name
        // equals this object's name.
        if(Input.GetButtonUp("Fire1") && Camera.main) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;

            if(Physics.Raycast(ray, out hitInfo))
            {
                // Will not work and return false if the player clicks on another object
                if(hitInfo.transform.name == gameObject.transform.name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void ShowPopUp()
    {
        uiManager.ShowVideoForGiftPopUp(true);
    }
}

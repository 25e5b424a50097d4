/*
 * Shows the player's stocked foods on three plates and drives the paged food menu. Food counts
 * come from PlayerPrefs keys "Food_" plus a prefab index. CheckIfFoodForPlates turns those counts
 * into models, count labels and shop-button states, and it records the index each plate holds in
 * three ID fields. It runs at Start, when the menu closes, and 0.55 seconds after the shared
 * FoodManager raises its foodEaten flag, which Update polls and clears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FoodUIManager : MonoBehaviour
{
    public GameObject arrowButtonLeft;
    public GameObject arrowButtonRight;
    public GameObject foodTarget;
    public GameObject exitButton;

    [Header("Food Pages")]
    public GameObject[] foodPages;
    /// <summary>
    /// Index into foodPages of the page shown; it starts at 0 and the arrow methods keep it within
    /// 0..foodPages.Length-1.
    /// </summary>
    private int pageNumber;
    private FoodManager foodManager;

    public GameObject plateMiddle;
    public GameObject plateLeft;
    public GameObject plateRight;
    /// <summary>
    /// Prefab index each plate shows. A plate is reset to 100 when its food count reaches zero, and
    /// Start sets all three plates to 100.
    /// </summary>
    private int plateLeftFoodID;
    private int plateMiddleFoodID;
    private int plateRightFoodID = 100;
    public TextMeshProUGUI labelLeft;
    public TextMeshProUGUI labelMiddle;
    public TextMeshProUGUI labelRight;
    public GameObject foodShopLeftButton;
    public GameObject foodShopMiddleButton;
    public GameObject foodShopRightButton;

    private UIManager uiManager;
    // Start is called before the first frame update
    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        foodManager = AppManager.instance.GetFoodManager();

        EnableFoodUIButtons();

        // With every plate at 100, no prefab index below 100 matches a plate, so the first pass
        // places food only by which plates have no children.
        plateLeftFoodID = 100;
        plateMiddleFoodID = 100;
        plateRightFoodID = 100;

        if(plateMiddle)
        {
            print("Hello There");
            CheckIfFoodForPlates();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Clearing the flag before scheduling the refresh gives one delayed plate update per eat
        // event rather than one per frame.
        if(foodManager.foodEaten)
        {
            foodManager.foodEaten = false;
            UpdatePlatesAfterEating();
        }
    }

    public void ArrowButtonLeftPressed()
    {
        // The current page is hidden before the index moves, so only one page is active. Page 0 is
        // never activated here, so the scene's starting page states decide what shows first.
        if(pageNumber != 0)
        {
            foodPages[pageNumber].SetActive(false);

            pageNumber--;

            foodPages[pageNumber].SetActive(true);
        }
    }
    
    public void ArrowButtonRightressed()
    {
        if(pageNumber < (foodPages.Length - 1))
        {
            foodPages[pageNumber].SetActive(false);

            pageNumber++;

            foodPages[pageNumber].SetActive(true);

        }
    }

    public void ExitFoodUI()
    {
        // Clears whatever was spawned under foodTarget, then re-reads the stored counts so the
        // plates match food used while the menu was open.
        foreach(Transform child in foodTarget.transform)
        {
            Destroy(child.gameObject);
        }

        UpdatePlates();

        AppManager.instance.GetUISoundsPlayer().PopUpClosed();
        
    }

    /// <summary>
    /// For each prefab index with a stored key, either places the food or clears the plate holding
    /// it. A stocked food goes to the plate already holding its index; otherwise it goes to the
    /// first childless plate, checked middle, left, right, that doesn't hold the index elsewhere.
    /// Example: foods 0 and 2 are stocked and all plates are empty: 0 lands in the middle, 2 on the
    /// left. Once all three plates hold other indices, a further stocked food isn't shown.
    /// </summary>
    void CheckIfFoodForPlates()
    {
        for (int i = 0; i < foodManager.foodPrefabs.Length; i++)
        {
            if(PlayerPrefs.HasKey("Food_" + i))
            {
                if(PlayerPrefs.GetInt("Food_" + i) > 0)
                {
                    if(plateMiddleFoodID == i || ((plateMiddle.transform.childCount == 0 && plateLeftFoodID != i) && plateRightFoodID != i))
                    {
                        // Replacing the existing model keeps one model per plate when the same
                        // food is refreshed.
                        if(plateMiddle.transform.childCount > 0)
                        {
                            foreach(Transform child in plateMiddle.transform)
                            {
                                Destroy(child.gameObject);
                            }
                        }

                        plateMiddleFoodID = i;

                        GameObject gO = Instantiate(foodManager.foodPrefabs[i]);

                        // Parenting with worldPositionStays false keeps the prefab's local values,
                        // then the model is snapped to the plate's world position.
                        gO.transform.SetParent(plateMiddle.transform, false);

                        gO.transform.position = plateMiddle.transform.position;

                        // The label shows the stored count, for example 3 when Food_0 is 3, and
                        // the shop button stays hidden while the plate has stock.
                        labelMiddle.text = PlayerPrefs.GetInt("Food_" + i).ToString();
                        labelMiddle.gameObject.SetActive(true);

                        foodShopMiddleButton.SetActive(false);
                        

                    }
                    else if(plateLeftFoodID == i || ((plateLeft.transform.childCount == 0 && plateMiddleFoodID != i) && plateRightFoodID != i))
                    {
                        
                        if(plateLeft.transform.childCount > 0)
                        {
                            foreach(Transform child in plateLeft.transform)
                            {
                                Destroy(child.gameObject);
                            }
                        }

                        plateLeftFoodID = i;

                        GameObject gO = Instantiate(foodManager.foodPrefabs[i]);

                        gO.transform.SetParent(plateLeft.transform, false);

                        gO.transform.position = plateLeft.transform.position;

                        labelLeft.text = PlayerPrefs.GetInt("Food_" + i).ToString();
                        labelLeft.gameObject.SetActive(true);

                        foodShopLeftButton.SetActive(false);

                    }
                    else if(plateRightFoodID == i || ((plateRight.transform.childCount == 0 && plateLeftFoodID != i) && plateMiddleFoodID != i))
                    {
                        
                        if(plateRight.transform.childCount > 0)
                        {
                            foreach(Transform child in plateRight.transform)
                            {
                                Destroy(child.gameObject);
                            }
                        }

                        plateRightFoodID = i;

                        GameObject gO = Instantiate(foodManager.foodPrefabs[i]);

                        gO.transform.SetParent(plateRight.transform, false);

                        gO.transform.position = plateRight.transform.position;

                        labelRight.text = PlayerPrefs.GetInt("Food_" + i).ToString();
                        labelRight.gameObject.SetActive(true);

                        foodShopRightButton.SetActive(false);

                    }
                    
                    
                }
                else
                {

                    // Count is zero or below: the plate holding this index goes back to 100, its
                    // label is hidden and its shop button is shown again.
                    if(plateLeftFoodID == i)
                    {
                        plateLeftFoodID = 100;

                        labelLeft.text = "0";
                        labelLeft.gameObject.SetActive(false);

                        foodShopLeftButton.SetActive(true);

                    }
                    else if(plateMiddleFoodID == i)
                    {
                        plateMiddleFoodID = 100;

                        labelMiddle.text = "0";
                        labelMiddle.gameObject.SetActive(false);

                        foodShopMiddleButton.SetActive(true);

                    }
                    else if(plateRightFoodID == i)
                    {
                        plateRightFoodID = 100;

                        labelRight.text = "0";
                        labelRight.gameObject.SetActive(false);

                        foodShopRightButton.SetActive(true);

                    }
                }
            }
        }

    }

    public void UpdatePlatesAfterEating()
    {
        // Calling again within the 0.55 seconds queues a second refresh.
        Invoke("CheckIfFoodForPlates", 0.55f);
    }

    public void UpdatePlates()
    {
        CheckIfFoodForPlates();
    }

    /// <summary>
    /// Disables the Button components on the arrows and exit, which stay visible. Every child of
    /// the first page except its first is disabled and hidden, and each of those children must
    /// carry a Button.
    /// </summary>
    public void DisableFoodUIButtons()
    {
        arrowButtonLeft.GetComponent<Button>().enabled = false;
        arrowButtonRight.GetComponent<Button>().enabled = false;
        exitButton.GetComponent<Button>().enabled = false;
        
        int countChildren = 0;
        foreach(Transform child in foodPages[0].transform)
        {
            if(countChildren != 0)
            {
                child.gameObject.GetComponent<Button>().enabled = false;

                
                child.gameObject.SetActive(false);

            }
            countChildren++;

        }
    }

    /// <summary>
    /// Re-enables and shows every child of the first page, including the first; Start calls this so
    /// the menu opens unlocked.
    /// </summary>
    public void EnableFoodUIButtons()
    {
        arrowButtonLeft.GetComponent<Button>().enabled = true;
        arrowButtonRight.GetComponent<Button>().enabled = true;
        exitButton.GetComponent<Button>().enabled = true;

        foreach(Transform child in foodPages[0].transform)
        {
            child.gameObject.GetComponent<Button>().enabled = true;
            child.gameObject.SetActive(true);
        }
    }
}

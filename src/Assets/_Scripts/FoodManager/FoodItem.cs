/*
 * Drives one entry in the food shop list: it shows the price and currency icon and handles buying
 * the food. Start styles the button for one of three food types, "IceCreamCones", "Candy" or "Ad".
 * A click checks the balance stored in PlayerPrefs, takes payment and adds one to the stored
 * count, or opens a popup when funds are short. "Ad" foods are requested through an ad call. While
 * the tutorial is unfinished a click gives the food for free. Each purchase also sends a copy of
 * the icon toward the basket target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/*
 * Each food item part of Food Manager Scroll List
 * Part of Food Manager UI
 */

public class FoodItem : MonoBehaviour
{
    public int foodItemID;
    public FoodUIManager foodUIManager;
    public GameObject foodTarget;
    public TextMeshProUGUI priceText;
    public Image buttonIcon;
    public Sprite[] foodTypeSprites;
    private UIManager uiManager;
    private FoodManager foodManager;

    private void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        foodManager = AppManager.instance.GetFoodManager();
        // The price comes from FoodManager's table, so the item ID must be a key there or the
        // lookup throws.
        priceText.text = AppManager.instance.GetFoodManager().GetPrice(foodItemID).ToString();

        if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "IceCreamCones")
        {
            buttonIcon.sprite = foodTypeSprites[0];
            buttonIcon.SetNativeSize();
            buttonIcon.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            buttonIcon.transform.localPosition = new Vector3(-48.5f, -133, 0);
        }
        else if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "Candy")
        {
            buttonIcon.sprite = foodTypeSprites[1];
            buttonIcon.SetNativeSize();
            buttonIcon.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            buttonIcon.gameObject.transform.localPosition = new Vector3(-59f, -129.5f, 0);
        }
        else if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "Ad")
        {
            buttonIcon.sprite = foodTypeSprites[2];
            buttonIcon.SetNativeSize();
            // Ad foods show no price text, since they are paid for by watching an ad.
            priceText.gameObject.SetActive(false);
            buttonIcon.gameObject.transform.localScale = new Vector3(1, 1, 1);
            buttonIcon.gameObject.transform.localPosition = new Vector3(0, -131f, 0);
        }
    }

   

    public void FoodItemClicked()
    {
        // Any stored value other than "true", including a missing key, takes the free tutorial
        // branch below.
        if(PlayerPrefs.GetString("TutorialCompleted") == "true")
        {
            if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "IceCreamCones")
            {
                // With no stored cone balance at all, the click does nothing and shows no popup.
                if (PlayerPrefs.HasKey("IceCreamCones"))
                {
                    int iceCreamCones = PlayerPrefs.GetInt("IceCreamCones");
                    int foodPrice = AppManager.instance.GetFoodManager().GetPrice(foodItemID);

                    // For example, 20 cones and a price of 12 pays and leaves 8; 10 cones opens
                    // the out-of-cones popup with the price.
                    if (iceCreamCones >= foodPrice)
                    {
                        PayWithIceCream();
                        PurchaseFood();
                    }
                    else
                    {
                        print("get some ice cream ya bum");
                        uiManager.ShowOutOfConesPopUp(true, foodPrice, this);
                    }
                }
            }
            else if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "Candy")
            {
                if (PlayerPrefs.HasKey("Candy"))
                {
                    int candy = PlayerPrefs.GetInt("Candy");

                    if (candy >= AppManager.instance.GetFoodManager().GetPrice(foodItemID))
                    {
                        PayWithCandy();
                        PurchaseFood();
                    }
                    else
                    {
                        print("get some candy ya bum");
                        uiManager.ShowOutOfCandyPopUp(true);
                    }
                }
            }
            else if (AppManager.instance.GetFoodManager().GetFoodType(foodItemID) == "Ad")
            {
                // This item passes itself to PlayAd, and OnAdWatched below completes the purchase.
                if (AppManager.instance.GetFyberManager().GetIsAdAvailable())
                {
                    //play ad - when watched - update bars etc
                    AppManager.instance.GetFyberManager().PlayAd(null, null, null, this, null);
                }
            }
        }
        else
        {
            PurchaseFood();
            // In the tutorial, the parent button turns off after one free purchase and the exit
            // button turns on, so the player moves on.
            GetComponentInParent<Button>().enabled = false;
            foodUIManager.exitButton.GetComponent<Button>().enabled = true;
        }
    }


    public void OnAdWatched()
    {
        PurchaseFood();
    }

    private void PayWithCandy()
    {
        // The balance check is repeated here; if it fails, the sound still plays but nothing is
        // taken.
        if (PlayerPrefs.HasKey("Candy"))
        {
            AppManager.instance.GetUISoundsPlayer().BuyFoodCoin();
            int candy = PlayerPrefs.GetInt("Candy");

            if (candy >= foodManager.GetPrice(foodItemID))
            {
                candy -= foodManager.GetPrice(foodItemID);
                PlayerPrefs.SetInt("Candy", candy);
            }
        }
    }

    private void PayWithIceCream()
    {
        if (PlayerPrefs.HasKey("IceCreamCones"))
        {
            AppManager.instance.GetUISoundsPlayer().BuyFoodCoin();
            int iceCreamCones = PlayerPrefs.GetInt("IceCreamCones");

            // Cones are taken only once the tutorial is done, matching the free tutorial path in
            // FoodItemClicked.
            if (iceCreamCones >= foodManager.GetPrice(foodItemID) && PlayerPrefs.GetString("TutorialCompleted") == "true")
            {
                iceCreamCones -= foodManager.GetPrice(foodItemID);
                PlayerPrefs.SetInt("IceCreamCones", iceCreamCones);
            }
        }
    }

    public void PurchaseFood()
    {
        UpdatePlayerPrefs(foodItemID);
        MoveFoodToBasket();
    }

    void UpdatePlayerPrefs(int foodID)
    {
        // The count goes up only when the Food_ key already exists, which
        // FoodManager.InitialiseFoodPrefs sets up for every ID.
        if (PlayerPrefs.HasKey("Food_" + foodID))
        {
            int foodAmount = PlayerPrefs.GetInt("Food_" + foodID);
            foodAmount += 1;
            PlayerPrefs.SetInt("Food_" + foodID, foodAmount);
        }
    }

    //creates an UI clone and moves it to the basket

    public void MoveFoodToBasket()
    {
        //create clone
        GameObject newIcon = new GameObject("Basket Food Clone");

        // The copy uses the same sprite and size as this item's own Image.
        Image im = (newIcon.AddComponent(typeof(Image)) as Image);
        im.sprite = GetComponent<Image>().sprite;
        im.rectTransform.sizeDelta = GetComponent<Image>().rectTransform.sizeDelta;

        //parent clone
        newIcon.transform.SetParent(foodTarget.transform, false);

        //set clone to this objects position
        newIcon.transform.position = this.gameObject.transform.position;

        //clone lerps to target position
        LerpTo slidey = (newIcon.AddComponent(typeof(LerpTo)) as LerpTo);
        // Passing false to SetParent above keeps local values, so the world position is set
        // afterwards to start the copy at this item.
        slidey.Init(foodTarget.transform.position, 0.1f);
    }
}

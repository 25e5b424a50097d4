/*
 * Holds fixed tables of food data and keeps each food's owned count in PlayerPrefs under the key
 * "Food_" plus the ID. Every table uses the IDs 0 to 29. The getters look up a name, currency type
 * or price by ID, and EatFood applies the food's effect and lowers its stored count.
 * InitialiseFoodPrefs should run before purchases, since FoodItem only adds to counts whose keys
 * already exist.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Database for food: Name, ID, Hunger Meter Percentage, price
 */

public class FoodManager : MonoBehaviour
{
    /// <summary>
    /// Not used by any code in this class.
    /// </summary>
    public GameObject[] foodPrefabs;

    /// <summary>
    /// Set to true by EatFood; nothing in this class sets it back to false.
    /// </summary>
    public bool foodEaten;

    /// <summary>
    /// Display names by ID; InitialiseFoodPrefs walks these keys to create the count entries.
    /// </summary>
    private readonly Dictionary<int, string> names = new Dictionary<int, string>
    {
        { 0, "Apple" },
        { 1, "Bagel" },
        { 2, "Banana" },
        { 3, "Banana Split" },
        { 4, "Burger" },
        { 5, "Carrot" },
        { 6, "Cherries" },
        { 7, "Chocolate Cake" },
        { 8, "Cookie" },
        { 9, "Croissant" },
        { 10, "Donut" },
        { 11, "Fries" },
        { 12, "Hotdog" },
        { 13, "Chocolate Ice Cream" },
        { 14, "Ice Cream Cone" },
        { 15, "Strawberry Ice Cream" },
        { 16, "Lasagna" },
        { 17, "Milk" },
        { 18, "Banana Milkshake" },
        { 19, "Strawberry Milkshake" },
        { 20, "Mint Ice Cream" },
        { 21, "Orange" },
        { 22, "Orange Juice" },
        { 23, "Pancakes" },
        { 24, "Green Pepper" },
        { 25, "Red Pepper" },
        { 26, "Pizza" },
        { 27, "Taco" },
        { 28, "Blueberry Muffin" },
        { 29, "Chocolate Muffin" },
    };

    /// <summary>
    /// Cost in the currency from the foodType table; "Ad" foods have a price here, but FoodItem
    /// does not show it.
    /// </summary>
    private readonly Dictionary<int, int> prices = new Dictionary<int, int>
    {
        { 0, 8 },
        { 1, 1},
        { 2, 1 },
        { 3, 3 },
        { 4, 3 },
        { 5, 12 },
        { 6, 14 },
        { 7, 1 },
        { 8, 1 },
        { 9, 12 },
        { 10, 3 },
        { 11, 3 },
        { 12, 3 },
        { 13, 3 },
        { 14, 1 },
        { 15, 1 },
        { 16, 18 },
        { 17, 16},
        { 18, 1 },
        { 19, 3 },
        { 20, 1 },
        { 21, 14 },
        { 22, 16 },
        { 23, 3 },
        { 24, 20 },
        { 25, 1 },
        { 26, 1 },
        { 27, 3 },
        { 28, 25 },
        { 29, 3 }
    }; 

//percentage for hunger/happy meters
    private readonly Dictionary<int, int> foodPercentage = new Dictionary<int, int>
    {
        { 0, 15 },
        { 1, 30 },
        { 2, 30 },
        { 3, 50 },
        { 4, 50 },
        { 5, 15 },
        { 6, 18 },
        { 7, 30 },
        { 8, 30 },
        { 9, 15 },
        { 10, 50 },
        { 11, 50 },
        { 12, 50 },
        { 13, 50 },
        { 14, 30 },
        { 15, 30 },
        { 16, 18 },
        { 17, 20 },
        { 18, 30 },
        { 19, 50 },
        { 20, 30 },
        { 21, 14 },
        { 22, 16 },
        { 23, 50 },
        { 24, 20 },
        { 25, 30 },
        { 26, 30 },
        { 27, 50 },
        { 28, 25 },
        { 29, 50 }
    };

    /// <summary>
    /// Currency per food; FoodItem compares these strings exactly, so any other spelling falls
    /// through every branch.
    /// </summary>
    private readonly Dictionary<int, string> foodType = new Dictionary<int, string>
    {
        { 0, "IceCreamCones" },
        { 1, "Ad" },
        { 2, "Ad" },
        { 3, "Candy" },
        { 4, "Candy" },
        { 5, "IceCreamCones" },
        { 6, "IceCreamCones" },
        { 7, "Ad" },
        { 8, "Ad" },
        { 9, "IceCreamCones" },
        { 10, "Candy" },
        { 11, "Candy" },
        { 12, "Candy" },
        { 13, "Candy" },
        { 14, "Ad" },
        { 15, "Ad" },
        { 16, "IceCreamCones" },
        { 17, "IceCreamCones" },
        { 18, "Ad" },
        { 19, "Candy" },
        { 20, "Ad" },
        { 21, "IceCreamCones" },
        { 22, "IceCreamCones" },
        { 23, "Candy" },
        { 24, "IceCreamCones" },
        { 25, "Ad" },
        { 26, "Ad" },
        { 27, "Candy" },
        { 28, "IceCreamCones" },
        { 29, "Candy" }
    };

    //called on start
    public void InitialiseFoodPrefs()
    {
        foreach (var pair in names)
        {
            // Only missing keys are written, so counts saved in earlier sessions are kept.
            if (!PlayerPrefs.HasKey("Food_" + pair.Key))
            {
                PlayerPrefs.SetInt("Food_" + pair.Key, 0);
            }
        }
    }

    public string GetName(int id)
    {
        // Lookups use the dictionary indexer, so an ID outside 0 to 29 throws
        // KeyNotFoundException.
        return names[id];
    }

    public string GetFoodType(int id)
    {
        return foodType[id];
    }

    public int GetPrice(int id)
    {
        return prices[id];
    }

    public void EatFood(int foodID)
    {
        AppManager.instance.GetMeterManager().IncreaseHungerMeter(foodPercentage[foodID]);
        // XP is half the meter value, rounded; for example, a value of 50 gives 25 XP and 18 gives
        // 9.
        AppManager.instance.GetLevelManager().UpdateXP(Mathf.RoundToInt(foodPercentage[foodID] * 0.5f));

        // The stored count is lowered by one whatever its value.
        int foodAmount = PlayerPrefs.GetInt("Food_" + foodID);
        foodAmount -= 1;
        PlayerPrefs.SetInt("Food_" + foodID, foodAmount);

        foodEaten = true;
    }
}

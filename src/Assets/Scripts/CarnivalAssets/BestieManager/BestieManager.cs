/*
 * Holds fixed catalogue tables for the collectible besties, keyed by integer id, and stores
 * ownership in PlayerPrefs under "Bestie_" plus the id. The keys of the names dictionary drive
 * both first-run initialisation and the unlock-key list, so an id gets save keys only if it
 * appears there. Unlock checks combine the level manager's ordered unlock list with combo recipes,
 * and a combo bestie needs every listed ingredient, resolved recursively through nested combos.
 * Getters index the dictionaries or inspector arrays directly, so an unknown id throws instead of
 * returning a default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class BestieManager : MonoBehaviour
{
	[SerializeField] AudioSource aS;
	/// <summary>
	/// Indexed directly by bestie id in GetBestiePrefab, so the element order set in the inspector
	/// has to line up with the ids used in the tables here.
	/// </summary>
	public GameObject[] bestiePrefabs;
	/// <summary>
	/// Indexed by bestie id in GetBestieSprite, under the same ordering rule as bestiePrefabs.
	/// </summary>
	public Sprite[] bestieSprites;

	readonly Dictionary<int, string> names = new Dictionary<int, string >{
		 {0, "Barley Bacon"},
		 {1, "Bella Blueberry Macaron"},
		 {2, "Cami Cotton Candy"},
		 {3, "Chessie Chocolate"},
		 {4, "Chiya Cherry Popsicle"},
		 {5, "Dani Donut"},
		 {6, "Drina Drumstick"},
		 {7, "Fifi Frosted Toast"},
		 {8, "Fritzy Frie"},
		 {9, "Joli Jelly Toast"},
		 {10, "Kandi Candy Apple"},
		 {11, "Mooky Milky"},
		 {12, "Nimi Nut"},
		 {13, "Olla Orange"},
		 {14, "Punkin Pancake"},
		 {15, "Shaya Sushi"},
		 {16, "Shyla Sugar Cube"},
		 {17, "Suki Strawberry Cake"},
		 {18, "Super Rare Samira Smore"},
		 {19, "Winnie Whip Cream"},
		 {20, "Rozy Raspberry Donut"},
	};

	readonly Dictionary<int, string> descriptions = new Dictionary<int, string>
	{
		 {0, "" },
		 {1, ""},
		 {2, ""},
		 {3, ""},
		 {4, ""},
		 {5, ""},
		 {6, ""},
		 {7, ""},
		 {8, ""},
		 {9, ""},
		 {10, ""},
		 {11, ""},
		 {12, ""},
		 {13, ""},
		 {14, ""},
		 {15, ""},
		 {16, ""},
		 {17, ""},
		 {18, ""},
		 {19, ""},
		 {20, ""},
	};

	readonly Dictionary<int, string> bestieTypes = new Dictionary<int, string>
	{
		 {0, "IceCreamCones"},
		 {1, ""},
		 {2, "IceCreamCones"},
		 {3, "IceCreamCones"},
		 {4, ""},
		 {5, "IceCreamCones"},
		 {6, "IceCreamCones"},
		 {7, ""},
		 {8, "IceCreamCones"},
		 {9, "IceCreamCones"},
		 {10, "Candy"},
		 {11, "IceCreamCones"},
		 {12, "Candy"},
		 {13, "IceCreamCones"},
		 {14, ""},
		 {15, "IceCreamCones"},
		 {16, "IceCreamCones"},
		 {17, ""},
		 {18, "IceCreamCones"},
		 {19, "IceCreamCones"},
		 {20, "Candy"},
	};
	readonly Dictionary<int, int> prices = new Dictionary<int, int>
	{
		 { 0, 0},
		 { 1, 0},
		 { 2, 1400},
		 { 3, 100},
		 { 4, 0},
		 { 5, 1500},
		 { 6, 600},
		 { 7, 0},
		 { 8, 700},
		 { 9, 1200},
		 { 10, 20},
		 { 11, 600},
		 { 12, 30},
		 { 13, 300},
		 { 14, 0},
		 { 15, 1300},
		 { 16, 900},
		 { 17, 0},
		 { 18, 1000},
		 { 19, 1100},
		 { 20, 10},
	};
	
	/// <summary>
	/// Maps a combo bestie id to the ids that must all be owned to unlock it. An ingredient can
	/// itself be a combo: 17 needs 4, 14 and 15, and each of those is a key here, so the unlock
	/// check recurses into them.
	/// </summary>
	readonly Dictionary<int, int[]> comboBesties = new Dictionary<int, int[]>
	{
		{ 14, new int[] { 2, 11, 3 }},
		{ 15, new int[] { 18, 20, 13 }},
		{ 7, new int[] { 6, 8, 9 }},
		{ 4, new int[] { 12, 19, 16 }},
		{ 1, new int[] { 5, 7, 9 }},
		{ 17, new int[] { 4, 14, 15 }},
	};

	//save data keys
	public void InitialiseBestiePlayerPrefs()
	{
		// Only ids with no saved key are written, so calling this on every launch keeps existing
		// progress. Id 0 starts owned, viewed and equipped; every other id starts locked and
		// unviewed.
		foreach (KeyValuePair<int, string> entry in names)
		{
			if (!PlayerPrefs.HasKey("Bestie_" + entry.Key))
			{
				if (entry.Key == 0)
				{
					PlayerPrefs.SetInt("Bestie_" + entry.Key, 1);
					PlayerPrefs.SetInt("BestieViewed_" + entry.Key, 1);
					PlayerPrefs.SetInt("EquippedBestie", 0);
				}
				else
				{
					PlayerPrefs.SetInt("Bestie_" + entry.Key, 0);
					PlayerPrefs.SetInt("BestieViewed_" + entry.Key, 0);
				}
			}
		}
	}

	public List<string> GetBestieUnlockKeys()
	{
		List<string> bestieKeys = new List<string>();
		// Produces keys in the enumeration order of names, for example "Bestie_0" and "Bestie_1".
		foreach (KeyValuePair<int, string> entry in names)
		{
			bestieKeys.Add("Bestie_" + entry.Key);
		}

		return bestieKeys;
	}

	public string GetName(int id)
	{
		return names[id];
	}

	public string GetBestieType(int id)
	{
		return bestieTypes[id];
	}

	public string GetDescription(int id)
	{
		return descriptions[id];
	}

	public int GetPrice(int id)
	{
		return prices[id];
	}

	public int[] GetComboBesties(int id)
	{
		return comboBesties[id];
	}

	public int GetEquippedBestie()
	{
		return PlayerPrefs.GetInt("EquippedBestie");
	}

	public GameObject GetBestiePrefab(int id)
	{
		return bestiePrefabs[id];
	}

	public Sprite GetBestieSprite(int id)
	{
		return bestieSprites[id];
	}

	public bool GetIsComboBestie(int bestID)
	{
		if (comboBesties.ContainsKey(bestID))
		{
			return true;
		}
		return false;
	}
	// combo besties check
	public bool CheckIfBestieIsUnlocked(int bestID)
	{
		// The position in the level manager's list is used as the required player level. A bestie
		// at index 3 counts as unlocked once the current level is 3 or more. The Contains check
		// stops the -1 that IndexOf gives for an absent id from passing the level comparison.
		List<int> bestieUnlockOrderInfo = AppManager.instance.GetLevelManager().GetBestieUnlockInfo();
		int bestieUnlockOrder = bestieUnlockOrderInfo.IndexOf(bestID);
		// if not a combo besie
		if (bestieUnlockOrderInfo.Contains(bestID))
		{
			if (bestieUnlockOrder <= AppManager.instance.GetLevelManager().GetCurrentPlayerLevel())
			{
				return true;
			}
		}

		// Reached when the bestie is not in the level list or its level is not reached yet;
		// anything that is not a combo is then locked.
		if (GetIsComboBestie(bestID))
		{
			if (CheckIfComboBestieUnlocked(bestID) == true)
			{
				return true;
			}

			return false;
		}

		return false;
	}
	
	//combo: use recursion to check all neccessary besties are unlocked
	public bool CheckIfComboBestieUnlocked(int bestID)
	{
		List<int> bestieUnlockOrderInfo = AppManager.instance.GetLevelManager().GetBestieUnlockInfo();
		int bestieUnlockOrder = bestieUnlockOrderInfo.IndexOf(bestID);
		// Plain ingredients must have a nonzero "Bestie_" flag. Combo ingredients are judged by
		// recursion instead of by their own flag. The first missing ingredient ends the check with
		// false. Example: 14 needs 2, 11 and 3, none of them combos, so it unlocks only when all
		// three flags are set.
		for (int i = 0; i < comboBesties[bestID].Length; i++)
		{
			 bestieUnlockOrder = bestieUnlockOrderInfo.IndexOf(comboBesties[bestID][i]);
			if (GetIsComboBestie(comboBesties[bestID][i]))
			{
				if (!CheckIfComboBestieUnlocked(comboBesties[bestID][i]))
				{
					return false;
				}
			}
			else if (PlayerPrefs.GetInt("Bestie_" + comboBesties[bestID][i]) == 0)
			{
				return false;
			}
		}
		return true;
	}

	public int GetBestieUnlockLevel(int bestID)
	{
		// List.IndexOf gives -1 when the id is not in the level manager's list.
		return AppManager.instance.GetLevelManager().GetBestieUnlockInfo().IndexOf(bestID);
	}

	public void PlaySound()
	{
		// Picks a random pitch between 0.9 and 1.1 for each play, so repeated sounds vary
		// slightly.
		aS.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		aS.Play();
	}
}

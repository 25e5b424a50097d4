/*
 * Keeps a fixed catalogue of nine smooshies, keyed by ids 0 to 8, and answers lookups for their
 * name, description, price, currency type, prefab, sprite and allowed costumes. It also records
 * ownership, viewed state and the equipped smooshy in PlayerPrefs, and combines that with the
 * level manager's unlock list to decide which smooshies count as new. InitialiseSmooshyPlayerPrefs
 * should run before the ownership checks so the starting smooshies exist as saved keys.
 * Separately, it plays a random clip from one of several sound groups, avoiding an immediate
 * repeat of the last index.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmooshyManager : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by smooshy id in GetSmooshyPrefab, so element order must match the ids used
    /// by the dictionaries below.
    /// </summary>
    public GameObject[] smooshyPrefabs;
    public Sprite[] smooshySprites;

    /// <summary>
    /// Its keys define the full set of ids: initialisation, unlock-key listing and the new-smooshy
    /// count all walk this table.
    /// </summary>
    private readonly Dictionary<int, string> names = new Dictionary<int, string>
    {
        {0, "Babsy Bear"},
        {1, "Bitsy Bunny"},
        {2, "Felina Fawn"},
        {3, "Frankie Frenchy"},
        {4, "Kaley Kitty"},
        {5, "Lolli Lamb"},
        {6, "Suki Squirrel"},
        {7, "Popsy Piggy"},
        {8, "Priscilla Pegasus"}
    };

    private readonly Dictionary<int, string> descriptions = new Dictionary<int, string>
    {
        {0, "Babsy Bear is a squishy friend with a giggle that just won’t quit. She can find the funny in any situation."},
        {1, "Bitsy Bunny always means well, but sometimes she trips over he words – and her own two feet! But it’s ok. Her clumsiness is embraced by her friends."},
        {2, "Felina Fawn is the best at figuring things out, but her smarts about how things work get the Smooshies into more trouble than it help them out of. Oops."},

        {3, "Frankie Frenchy is the Smooshy who’s got a bit of attitude. You might even say she’s salty. She loves her friends but if she’s bored, she’ll let you know."},
        {4, "Kaley Kitty is a crafty ringleader who always seems to know where the next adventure will be."},
        {5, "Lolli Lamb likes fun and adventure as much as the rest, but she’s the one who often says: “Idk, guys. Are you sure this is a good idea? Maybe we should think about it."},

        {6, "Suki Squirrel is what her friends call a little nuts. The most daring of the bunch, she’ll leap full speed into (just about) anything."},
        {7, "Popsy Piggy is the messiest squishy around. She can't help it. Sometimes fun and adventure (and mischief!) leave a trail."},
        {8, ""},

    };

    /// <summary>
    /// Ids 1 and 8 cost 0, and these are the two that InitialiseSmooshyPlayerPrefs marks as owned
    /// from the start.
    /// </summary>
    private readonly Dictionary<int, int> prices = new Dictionary<int, int>
    {
        { 0, 75 },
        { 1, 0 },
        { 2, 1200 },
        { 3, 100 },
        { 4, 800 },
        { 5, 400 },
        { 6, 2000 },
        { 7, 1600 },
        { 8, 0 }
    };

    private readonly Dictionary<int, string> smooshyType = new Dictionary<int, string>
    {
        { 0, "Candy" },
        { 1, "IceCreamCones" },
        { 2, "IceCreamCones" },
        { 3, "Candy" },
        { 4, "IceCreamCones" },
        { 5, "IceCreamCones" },
        { 6, "IceCreamCones" },
        { 7, "IceCreamCones" },
        { 8, "IceCreamCones" }
    };

    /// <summary>
    /// The indexer returns the stored array itself, so a caller that writes into it changes the
    /// table for every later lookup.
    /// </summary>
    private readonly Dictionary<int, int[]> compatibleCostumes = new Dictionary<int, int[]>()
    {
        {0, new int[] { 0, 1, 2, 3, 4, 5 }},
        {1, new int[] { 0, 1, 2, 4, 5}},
        {2, new int[] { 0, 1, 2, 3, 4, 5}},
        {3, new int[] { 0, 1, 2, 3, 4, 5}},
        {4, new int[] { 0, 1, 2, 3, 4, 5}},
        {5, new int[] { 0, 1, 2, 4}},
        {6, new int[] { 0, 1, 2, 4, 5}},
        {7, new int[] { 0, 1, 2, 3, 4, 5}},
        {8, new int[] { 0, 1, 2, 3, 4, 5}}
    };

    [SerializeField]
    private AudioSource aS;
    [SerializeField]
    private AudioSource squishLoopAS;

    [SerializeField]
    private AudioClip[] noiseClips;
    [SerializeField]
    private AudioClip[] yawnClips;
    [SerializeField]
    private AudioClip[] eatClips;
    [SerializeField]
    private AudioClip[] eatNomClips;
    [SerializeField]
    private AudioClip[] happyClips;
    [SerializeField]
    private AudioClip[] happyLoopClips;
    [SerializeField]
    private AudioClip[] idleClips;
    [SerializeField]
    private AudioClip[] pettingClips;
    [SerializeField]
    private AudioClip[] sadClips;
    [SerializeField]
    private AudioClip[] yummyClips;
    [SerializeField]
    private AudioClip[] squishClips;
    [SerializeField]
    private AudioClip[] hungryClips;

    /// <summary>
    /// Like the other dictionary getters, an id outside 0 to 8 throws KeyNotFoundException rather
    /// than returning a default.
    /// </summary>
    public string GetName(int id)
    {
        return names[id];
    }

    public string GetSmooshyType(int id)
    {
        return smooshyType[id];
    }

    public string GetDescription(int id)
    {
        return descriptions[id];
    }

    public int GetPrice(int id)
    {
        return prices[id];
    }

    /// <summary>
    /// Writes only keys that are not yet saved, so existing progress survives repeated calls. Id 1
    /// starts owned, viewed and equipped; id 8 starts owned, but its viewed key is left unwritten;
    /// every other id starts unowned and unviewed.
    /// </summary>
    public void InitialiseSmooshyPlayerPrefs()
    {
        foreach (KeyValuePair<int, string> pair in names)
        {
            if (!PlayerPrefs.HasKey("Smooshy_" + pair.Key))
            {
                if (pair.Key == 1)
                {
                    PlayerPrefs.SetInt("Smooshy_" + pair.Key, 1);
                    PlayerPrefs.SetInt("SmooshyViewed_" + pair.Key, 1);
                    // Set only inside the branch for an unsaved Smooshy_1 key, so a player's later
                    // choice of equipped smooshy is not reset on the next run.
                    PlayerPrefs.SetInt("EquippedSmooshy", 1);
                }
                else if (pair.Key == 8)
                {
                    PlayerPrefs.SetInt("Smooshy_" + pair.Key, 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Smooshy_" + pair.Key, 0);
                    PlayerPrefs.SetInt("SmooshyViewed_" + pair.Key, 0);
                }
            }
        }
    }

    /// <summary>
    /// Builds the same Smooshy_ key strings used for ownership, one per entry in names.
    /// </summary>
    public List<string> GetSmooshyUnlockKeys()
    {
        List<string> keys = new List<string>();

        foreach(KeyValuePair<int, string> pair in names)
        {
            keys.Add("Smooshy_" + pair.Key);
        }

        return keys;
    }

    public int GetEquippedSmooshy()
    {
        // PlayerPrefs.GetInt returns 0 when the key is absent, which would read as smooshy 0 if
        // initialisation never ran.
        return PlayerPrefs.GetInt("EquippedSmooshy");
    }

    public GameObject GetSmooshyPrefab(int id)
    {
        return smooshyPrefabs[id];
    }

    public Sprite GetSmooshySprite(int id)
    {
        return smooshySprites[id];
    }

    public int[] GetCompatibleCostumes(int id)
    {
        return compatibleCostumes[id];
    }

    /// <summary>
    /// Starts at -2 so the first random index never matches it. It is shared by all sound types, so
    /// the repeat check compares against the previous sound of any type.
    /// </summary>
    private int lastSoundI = -2;
    public void PlaySound(string type, float delay = 0)
    {
        AudioClip[] clips = null;

        // An unrecognised type matches no case and leaves clips null, so the method plays nothing.
        switch (type)
        {
            case "noise":
                clips = noiseClips;
                break;
            case "yawn":
                clips = yawnClips;
                break;
            case "eat":
                clips = eatClips;
                break;
            case "eatNom":
                clips = eatNomClips;
                break;
            case "happy":
                clips = happyClips;
                break;
            case "happyLoop":
                clips = happyLoopClips;
                break;
            case "idle":
                clips = idleClips;
                break;
            case "petting":
                clips = pettingClips;
                break;
            case "sad":
                clips = sadClips;
                break;
            case "yummy":
                clips = yummyClips;
                break;
            case "squish":
                clips = squishClips;
                break;
            case "hungry":
                clips = hungryClips;
                break;
        }

        if (clips != null && clips.Length > 0)
        {
            int randClipIndex = -1; 
            
            // With a single clip the loop exits after one pick; with two or more it keeps
            // rerolling until the index differs from the previous one.
            do
            {
                randClipIndex = Random.Range(0, clips.Length);
            }
            while (clips.Length > 1 && lastSoundI == randClipIndex); // keep going while we have more than 1 clip to choose from and both indexes are the same


            lastSoundI = randClipIndex;

            // Assigned before the squish check because the loop's start time is read from this
            // clip's length.
            aS.clip = clips[randClipIndex];
            if (clips == squishClips)
            {
                // Starts the looping squish once the one-shot has finished. Example: a 0.8 s clip
                // with delay 0.5 starts the loop at 1.3 s; a negative delay is clamped to 0.
                squishLoopAS.PlayDelayed(aS.clip.length + Mathf.Max(delay, 0f));
            }
            if (delay > 0)
            {
                aS.PlayDelayed(delay);
            }
            else
            {
                aS.Play();
            }
        }
    }

    public void StopSquishLoop()
    {
        if (squishLoopAS.isPlaying)
        {
            squishLoopAS.Stop();
        }
    }


    /// <summary>
    /// Checks whether or not the smooshie with sID has been unlocked by the player's level.
    /// </summary>
    /// <param name="sID">The psooshy to check</param>
    /// <returns>true or false</returns>
    public bool CheckIfSmooshyIsUnlocked(int sID)
    {
        // IndexOf gives -1 for an id missing from the list, and -1 would pass the level
        // comparison, so the Contains test is what rejects smooshies that no level unlocks.
        List<int> levelUnlockInfo = AppManager.instance.GetLevelManager().GetSmooshyUnlockInfo(); //smooshy's index in the list is the level that unlocks it
        // Example: with list [1, 0, 3], id 3 has unlock level 2 and is unlocked once the current
        // level is 2 or more.
        int unlockLevel = levelUnlockInfo.IndexOf(sID);

        if (unlockLevel <= AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() && levelUnlockInfo.Contains(sID))
        {
            return true; //if the level for that smooshy has been reached
        }

        return false;//otherwse not unlocked
    }

    /// <summary>
    /// Check if the player has this smooshy in their possession
    /// </summary>
    /// <param name="sID">The smooshy to check</param>
    /// <returns>true or false</returns>
    public bool CheckIfSmooshyIsOwned(int sID)
    {
        // A missing key reads as 0, so any id never initialised counts as not owned.
        if (PlayerPrefs.GetInt("Smooshy_" + sID) == 1)
        {
            return true;//if the smooshy is 1 then player owns it
        }

        return false;
    }

    /// <summary>
    /// Looks at all unlcoked, owned and viewed smooshys and counts the smooshys that should be marked as New
    /// </summary>
    /// <returns>Number of new smooshys</returns>
    public int GetNumberOfNewSmooshys()
    {
        int newSmooshyCount = 0;
        // Assumes ids run contiguously from 0 to names.Count - 1, matching the table keys.
        for (int i = 0; i < names.Count; i++)
        {
            // New means unlocked by level, not yet owned and not yet viewed; an unwritten viewed
            // key reads as 0 and so counts as unviewed.
            if (CheckIfSmooshyIsUnlocked(i) && !CheckIfSmooshyIsOwned(i) && PlayerPrefs.GetInt("SmooshyViewed_" + i) == 0)
            {
                newSmooshyCount++;
            }
        }


        return newSmooshyCount;
    }

}

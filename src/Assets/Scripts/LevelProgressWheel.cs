/*
 * Every frame fills the progress image with current XP over the next level's threshold and shows
 * the level number, both read straight from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelProgressWheel : MonoBehaviour
{

    public Image progressFill;
    public TextMeshProUGUI label;

    LevelManager levelManager;

    // Use this for initialization
    void Start()
    {
        levelManager = AppManager.instance.GetLevelManager();
    }

    // Update is called once per frame
    void Update()
    {
        float xp = PlayerPrefs.GetInt("CurrentXP");
        float maxXP = 0;

        // The top level is the unlock table's highest key, 20, which matches the last XP
        // threshold.
        if (AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() == AppManager.instance.GetLevelManager().GetUnlocks().Count - 1)
        {
            //max level
            maxXP = 0;
        }
        else
        {
            maxXP = levelManager.GetLevelXP(PlayerPrefs.GetInt("PlayerLevel") + 1);
        }

        progressFill.fillAmount = xp / maxXP;

        label.text = PlayerPrefs.GetInt("PlayerLevel").ToString();
    }
}

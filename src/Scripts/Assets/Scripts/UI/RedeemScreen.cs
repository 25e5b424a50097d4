/*
 * Redeem-code entry screen. Start seeds a PlayerPrefs flag of 0 for each known code, and
 * ConfirmButtonPressed matches the typed text against the codes. An unused code is marked 1, and a
 * random candy and cones reward is added to the stored balances and shown on the reward panel. A
 * used or unknown code shows an error label that hides itself after two seconds.
 */
using TMPro;
using UnityEngine;

public class RedeemScreen : MonoBehaviour
{
    [SerializeField] GameObject codePanel;
    [SerializeField] GameObject rewardPanel;

    [SerializeField] TextMeshProUGUI candyText;
    [SerializeField] TextMeshProUGUI conesText;

    [SerializeField] TextMeshProUGUI invalidText;

    [SerializeField] TMP_InputField inputField;

    private string[] validCodes = { "GIRAFFE", "OCTOPUS", "LION", "BUNNY", "UNICORN", "DEER", "BAT", "SEAL"};

    UIManager uiManager;

    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();

        for (int i = 0; i < validCodes.Length; i++)
        {
            // Only missing keys are written, so codes already redeemed (value 1) keep their state
            // across launches.
            if (!PlayerPrefs.HasKey(validCodes[i]))
            {
                PlayerPrefs.SetInt(validCodes[i], 0);
                Debug.Log("PlayerPrefs.SetInt(validCodes[i], 0); " + validCodes[i]);
            }
        }
        PlayerPrefs.Save();
    }

    void Update()
    {
    }

    /// <summary>
    /// Keys 0 to 4 are the reward choices; element 0 is candy and element 1 is cones, e.g. index 3
    /// grants 3 candy and 25 cones.
    /// </summary>
    readonly System.Collections.Generic.Dictionary<int, int[]> Unlocks = new System.Collections.Generic.Dictionary<int, int[]>()
    {
        {0,new int[]{1,10} },
        {1,new int[]{2,15} },
        {2,new int[]{2,20} },
        {3,new int[]{3,25} },
        {4,new int[]{3,30} },
    };

    public void ConfirmButtonPressed()
    {

        bool IsValidCode = false;
        
        // Clear any previous error before checking the new input.
        invalidText.gameObject.SetActive(false);

        for (int i = 0; i < validCodes.Length; i++)
        {
            Debug.Log("codeText.text.ToUpper()" + inputField.text.ToUpper() + " validCodes[i]:" + validCodes[i]);
            // Input is upper-cased before comparing, so "lion" matches "LION"; surrounding spaces
            // are not trimmed and make the code invalid.
            if (validCodes[i] == inputField.text.ToUpper())
            {
                if (PlayerPrefs.GetInt(validCodes[i]) == 0)
                {
                    Debug.Log("UNLOCK SUCCESSFULL");
                    codePanel.SetActive(false);
                    rewardPanel.SetActive(true);
                    PlayerPrefs.SetInt(validCodes[i], 1);
                    // Random.Range with integers excludes Unlocks.Count, so the index is always an
                    // existing key from 0 to 4.
                    int index = UnityEngine.Random.Range(0, Unlocks.Count);
                    int candyReward = Unlocks[index][0];
                    int conesReward = Unlocks[index][1];
                    Debug.Log("candyReward:" + candyReward + " conesReward:" + conesReward);
                    candyText.text = "+" + candyReward;
                    conesText.text = "+" + conesReward;

                    // Rewards are added only to balances that already exist in PlayerPrefs; a
                    // missing key gets nothing.
                    if (PlayerPrefs.HasKey("Candy"))
                    {
                        int candyAmount = PlayerPrefs.GetInt("Candy");
                        candyAmount += candyReward;
                        PlayerPrefs.SetInt("Candy", candyAmount);
                    }
                    if (PlayerPrefs.HasKey("IceCreamCones"))
                    {
                        int conesAmount = PlayerPrefs.GetInt("IceCreamCones");
                        conesAmount += conesReward;
                        PlayerPrefs.SetInt("IceCreamCones", conesAmount);
                    }
                }
                else
                {
                    Debug.Log("UNLOCKED ALREADY");
                    invalidText.text = "Code already used...";
                    ShowInvalidText();
                }
                // Set for both fresh and already-used matches, so the invalid-code message below
                // appears only when nothing matched.
                IsValidCode = true;
            }
        }
        if (!IsValidCode)
        {
            Debug.Log("INVALID CODE");
            invalidText.text = "The code is invalid...";
            ShowInvalidText();
        }
    }

    public void CloseScreen()
    {
        uiManager.SwitchAdditionalScreen("SettingsScreen");
    }

    void OnEnable()
    {
        // Each time the screen opens it starts back on code entry, even if the reward panel was
        // showing when it closed.
        codePanel.SetActive(true);
        rewardPanel.SetActive(false);
    }

    void ShowInvalidText()
    {
        invalidText.gameObject.SetActive(true);
        // Cancelling first restarts the two-second timer, so a second error keeps the message up
        // for its full time.
        CancelInvoke("HideInvalidText");
        Invoke( "HideInvalidText", 2);
    }

    void HideInvalidText()
    {
        invalidText.gameObject.SetActive(false);
    }
}

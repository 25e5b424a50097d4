/*
 * Draws the level path by marking each tile finished, current or locked against the player's
 * level, with checks, presents and smooshy boxes to match. InitialseLeveLScreen draws the present
 * level and centres the scroll on it. NewLevelTransition locks the UI and draws the path one level
 * back. One second later, LerpLevel glides the scroll to the new tile and redraws it with the
 * gift-opening coroutine. Update drives both the scroll glide and a looping plane animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelUIManager : MonoBehaviour
{
    public Sprite tileFinished;
    public Sprite tileNormal;
    public Sprite tileSpecial;

    /// <summary>
    /// One-based level numbers whose tile holds a smooshy box; smooshyBoxes lists those boxes in
    /// tile order, so entry k belongs to the k-th such level.
    /// </summary>
    public List<int> levelContainingSmooshy = new List<int>();
    public List<GameObject> smooshyBoxes = new List<GameObject>();
    public GameObject path;
    public GameObject[] tiles;
    public GameObject[] presents;
    public GameObject[] checks;
    public GameObject[] particles;

    public GameObject iceCreamGift;
    public GameObject candyGift;

    public UIManager uiManager;

    public GameObject smooshyPlane;

    private LevelManager levelManager;

    private float lerp_target;
    private bool lerp;

    public ScrollRect scrollRect;

    public GameObject exitButton;
    public GameObject settingsButton;

    private bool startSmooshyPlaneAnimation;
    /// <summary>
    /// Index of the next smooshy box while InitialiseTiles walks the tiles.
    /// </summary>
    private int smooshyBoxIncrementer;


    void Awake()
    {
        levelManager = AppManager.instance.GetLevelManager();
        lerp = false;

        if(PlayerPrefs.GetString("TutorialCompleted") == "false")
        {
            settingsButton.SetActive(false);
        }
        

        
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(startSmooshyPlaneAnimation)
        {
            // Moves 4 units left per frame, so speed follows frame rate, and wraps from past x
            // -1300 back to x 1000.
            smooshyPlane.GetComponent<RectTransform>().anchoredPosition += (Vector2.left * 4);
            if(smooshyPlane.GetComponent<RectTransform>().anchoredPosition.x < -1300)
            {
                smooshyPlane.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, smooshyPlane.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
        
        
        if(lerp)
        {
            // Each frame closes a share of the remaining gap scaled by 5 times elasticity and
            // frame time; the glide stops once the position approximately equals the target.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, lerp_target, 5 * scrollRect.elasticity * Time.deltaTime);

            if(Mathf.Approximately(scrollRect.verticalNormalizedPosition, lerp_target))
            {
                lerp = false;
            }
        }
        
        

    }


    /// <summary>
    /// playerLevel is one-based: tile i is finished below playerLevel-1, current at it, locked
    /// above. Example: levelContainingSmooshy is {3, 6} and playerLevel is 5. Tiles 0-3 get checks
    /// and box 0 shows at tile 2. Tile 4 is current. Box 1 at tile 5 is hidden, and later locked
    /// tiles show their presents.
    /// </summary>
    void InitialiseTiles(int playerLevel, bool isNewLevel)
    {
        smooshyBoxIncrementer = 0;

        levelManager = AppManager.instance.GetLevelManager();

        print("playerLevel: " + playerLevel);

        for (int i = 0; i < tiles.Length; i++)
        {
            if(i < (playerLevel - 1))
            {
                if(levelContainingSmooshy.Contains(i + 1))
                {
                    smooshyBoxes[smooshyBoxIncrementer].SetActive(true);
                    smooshyBoxIncrementer++;
                }

                tiles[i].GetComponent<Image>().sprite = tileFinished;
                presents[i].SetActive(false);
              
                checks[i].SetActive(true);

                
            }
            else if(i == (playerLevel - 1))
            {
                // For a new level, ExplodeGift receives the box index reached so far and later
                // reveals the box, swaps the sprite and hides the present.
                if(isNewLevel)
                {
                    print("isNewLevel StartCoroutine");
                    StartCoroutine(ExplodeGift(i, smooshyBoxIncrementer));
                }
                else
                {
                    tiles[i].GetComponent<Image>().sprite = tileSpecial;
                    if(levelContainingSmooshy.Contains(i + 1))
                    {
                        smooshyBoxes[smooshyBoxIncrementer].SetActive(true);
                        smooshyBoxIncrementer++;
                    }
                    presents[i].SetActive(false);
                }
                

                
            }
            else
            {
                if(levelContainingSmooshy.Contains(i + 1))
                {
                    smooshyBoxes[smooshyBoxIncrementer].SetActive(false);
                    smooshyBoxIncrementer++;
                }
                else
                {
                    presents[i].SetActive(true);
                }
                
                tiles[i].GetComponent<Image>().sprite = tileNormal;
                tiles[i].GetComponent<Button>().enabled = false;
                
                checks[i].SetActive(false);


     
            }
        }

        print("End Loop");

        
    }

    public void StartSmooshyPlaneAnimation()
    {
        // Puts the plane at the current tile, then shifts it to x 1000 keeping that height, so the
        // Update loop starts from the right.
        smooshyPlane.GetComponent<RectTransform>().position = tiles[levelManager.GetCurrentPlayerLevel() - 1].GetComponent<RectTransform>().position;

        smooshyPlane.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, smooshyPlane.GetComponent<RectTransform>().anchoredPosition.y);

        startSmooshyPlaneAnimation = true;
    }

    public void SetScrollPosition(int playerlevel)
    {
        print("playerlevel: " + playerlevel);
        CenterToItem(playerlevel);
    }

    /// <summary>
    /// Takes a zero-based tile index and jumps there immediately, unlike LerpLevel's eased scroll.
    /// </summary>
    public float CenterToItem(int playerlevel)
    {
        float scrollPosition = CalculateNormalizedPositionY(playerlevel);
        scrollRect.verticalNormalizedPosition = scrollPosition;

        return scrollPosition;
    }
    
    /// <summary>
    /// Divides the tile's anchored y by the scrollable height (content minus viewport), subtracts
    /// 0.13, clamps to 0..1 and inverts. Example: content 2000, viewport 1000 and tile y 500 give
    /// 0.5. Subtracting 0.13 gives 0.37. Inverting gives 1 - 0.37 - 0.37/2000 ≈ 0.6298.
    /// </summary>
    public float CalculateNormalizedPositionY(int playerlevel)
    {
        float contentPositionY = scrollRect.content.rect.height;
 
        float maskPositionY = scrollRect.viewport.rect.height;
 
        // calculate the Y position. Excuse for the magic numbering in the viewport height.
        float scrollPosition = tiles[playerlevel].GetComponent<RectTransform>().anchoredPosition.y / (contentPositionY - maskPositionY);
        scrollPosition -= 0.13f;

        if(scrollPosition > 1)
        {
            scrollPosition = 1;
        }
        else if(scrollPosition < 0)
        {
            scrollPosition = 0;
        }
        // note that this value is inverted, since the scrollRact.verticalNormalizedPosition will use the inverted Y axis.
        float normPositon = 1 - scrollPosition - (scrollPosition / contentPositionY);

        return normPositon;
    }

    public void NewLevelTransition()
    {
        print("NewLevelTransition");
        DisableAllUIButtons();
        // Draws the path as of the previous level and jumps to that level's tile (index level-2),
        // so LerpLevel can show the move to the new tile.
        InitialiseTiles(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() - 1, false);
        SetScrollPosition(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() - 2);

        print("Start The Lerp");
        Invoke("LerpLevel", 1.0f);
      
    }

    public void InitialseLeveLScreen()
    {
        EnableAllUIButtons();
        InitialiseTiles(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel(), false);
        StartSmooshyPlaneAnimation();
        SetScrollPosition(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() - 1);
    }

    public void LerpLevel()
    {
        print("LerpLeeeeevel");
        lerp_target = CalculateNormalizedPositionY(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel() - 1);
        lerp = true;
        print("NewLevelTransition 1");
        InitialiseTiles(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel(), true);
    }

    void DisplayNewLevelPopUp()
    {
        uiManager.newLevelPopUP.SetActive(true);
        uiManager.newLevelPopUP.GetComponent<NewLevelPopUpScreen>().CreateNewPopup(AppManager.instance.GetLevelManager().GetCurrentPlayerLevel(), true);
    }

    void DisableAllUIButtons()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].GetComponent<Button>().enabled = false;
        }

        exitButton.SetActive(false);
        scrollRect.enabled = false;
        uiManager.candyContainerButton.GetComponent<Button>().enabled = false;
        uiManager.iceCreamContainerButton.GetComponent<Button>().enabled = false;
        // This also disables the UI manager's candy, ice cream and level screen buttons, which
        // EnableAllUIButtons does not turn back on.
        uiManager.levelScreenButton.GetComponentInChildren<Button>().enabled = false;
    }

    void EnableAllUIButtons()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].GetComponent<Button>().enabled = true;
        }

        exitButton.GetComponent<Button>().enabled = true;
        exitButton.SetActive(true);
        scrollRect.enabled = true;
    }

    /// <summary>
    /// Runs about 5.5 seconds in three steps. After 2 seconds it plays the tile's particles, marks
    /// the tile special and sends both gifts from the present toward their container buttons. After
    /// 2 more it lets the level manager update candy and ice cream and hides the gifts. After 1.5
    /// more it shows the new level pop-up.
    /// </summary>
    IEnumerator ExplodeGift(int giftNumber, int smooshyBox)
    {
        print("ExplodeGift: " + giftNumber);
        yield return new WaitForSeconds(2f);

        particles[giftNumber].GetComponent<ParticleSystem>().Play();
        tiles[giftNumber].GetComponent<Image>().sprite = tileSpecial;
        iceCreamGift.transform.position = presents[giftNumber].transform.position;
        candyGift.transform.position = presents[giftNumber].transform.position;

        LerpTo lerpToIceCream = iceCreamGift.AddComponent(typeof(LerpTo)) as LerpTo;
        lerpToIceCream.Init(uiManager.iceCreamContainerButton.transform.position, 0.025f);
        LerpTo lerpToCandy = candyGift.AddComponent(typeof(LerpTo)) as LerpTo;
        lerpToCandy.Init(uiManager.candyContainerButton.transform.position, 0.025f);
        print("Check if smooshy cup: " + giftNumber);
         if(levelContainingSmooshy.Contains(giftNumber + 1))
        {
            print("it is a smooshy cup: " + smooshyBox);
            smooshyBoxes[smooshyBox].SetActive(true);
            smooshyBoxIncrementer++;
        }
        print("set present inactive");
        presents[giftNumber].SetActive(false);

        yield return new WaitForSeconds(2f);

        AppManager.instance.GetLevelManager().delayUpdatingCandyIceCream = false;
        iceCreamGift.SetActive(false);
        candyGift.SetActive(false);

        
        yield return new WaitForSeconds(1.5f);

        DisplayNewLevelPopUp();

        yield return null;
        
    }


}

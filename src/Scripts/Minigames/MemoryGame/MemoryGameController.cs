/*
 * Runs the card-matching minigame: it waits for a first click, deals a grid of pooled cards in
 * random pairs, and counts matches and misses as cards report flips through CardTurned. Each
 * cleared board raises the level, may grow the grid and deals again after a pause, while running
 * out of chances opens the keep-playing screen. isRunning, isRestarting and canFlipCard are shared
 * by Update, IsClickable and the Invoke callbacks and together decide whether input is accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MemoryGameController : MiniGameController
{

    [SerializeField] private TextMeshProUGUI instText, chancesLeftText, finalScoreText;
    [SerializeField] private Transform cardPool;
    [SerializeField] private AudioSource tryflipCardAS, retflipCardAS, successAS1, successAS2, successAS3, successLevelAS;

    private MemoryGameCard[] cards;
    private List<int> cardTypeList;
    private int pairsFound;
    private int numCardsPerRow, numCardsPerColumn;
    private bool isRunning, isRestarting = false;
    /// <summary>
    /// Face-up cards still waiting for a partner; it holds at most two, since a second card either
    /// matches and clears it or blocks flipping until TurnCardsBackOver empties it.
    /// </summary>
    private List<MemoryGameCard> turnedCards;
    private float minX, maxX, minY, maxY, screenWidth, screenHeight, screenSpacing;
    private const float maxScreenXPercToBeOccupied = 0.95f, maxScreenYPercToBeOccupied = 0.9f;
    private bool canFlipCard = true;
    
    private const int initialAmountOfRows = 2, initialAmountOfColumns = 2;
    /// <summary>
    /// Ten face types for pairs, so the largest board, 5 by 4, uses each once; type 0 is kept for
    /// the lone star card on odd boards.
    /// </summary>
    private int[] defaultCardTypeListValues = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    private int amountOfPairs = 10;
    private bool increaseColumns = true;
    private int completedLevels;
    private int combo;
    private int numberOfChances = 20;

    private void Start() {
        StartMinigame("MemoryMushy", 3);
        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);

        minX = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x;
        maxX = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x;
        minY = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).y;
        maxY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y;

        screenWidth = (maxX - minX) * maxScreenXPercToBeOccupied;
        screenHeight = (maxY - minY) * maxScreenYPercToBeOccupied;

        cards = cardPool.GetComponentsInChildren<MemoryGameCard>();

        for (int i = 0; i < cards.Length; i++) { cards[i].SetMGC(this); }

        increaseColumns = true;
    }

    private void Update()
    {
        if (!isRestarting)
        {
            if (!isRunning)
            {
                // A new game begins only on a click while no overlay screen is open and no
                // flip-back is pending.
                if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy
                    && canFlipCard && Input.GetButtonDown("Fire1"))
                {
                    chancesLeftText.gameObject.SetActive(true);
                    SetScore(0);
                    SetCones(0);
                    completedLevels = iceCreamCones = 0;
                    numCardsPerColumn = initialAmountOfColumns;
                    numCardsPerRow = initialAmountOfRows;
                    StartNewBoard();
                }
            }
            else //! If running
            {
                if (pairsFound >= amountOfPairs) StartEndBoard();
                else if (numberOfChances <= 0)
                {
                    // isRunning is cleared at once so this branch and IsClickable stop before the
                    // delayed GameOver opens the keep-playing screen.
                    isRunning = false;
                    Invoke("GameOver", .75f);
                }
            }
        }
    }

    private void StartNewBoard()
    {
        combo = 0;
        isRunning = true;
        instText.gameObject.SetActive(false);
        turnedCards = new List<MemoryGameCard>();
        pairsFound = 0;

        for (int i = 0; i < cards.Length; i++) { cards[i].ResetCard(); }

        // Integer division: a 3 by 3 board gives 4 pairs and 5 chances, leaving one card for the
        // star; a 2 by 2 board gives 2 pairs and 3 chances.
        amountOfPairs = (numCardsPerRow * numCardsPerColumn) / 2;
        numberOfChances = Mathf.RoundToInt((numCardsPerRow * numCardsPerColumn) / 2) + 1;
        chancesLeftText.text = numberOfChances.ToString();


        float gameWidth = (screenWidth * .8f), gameHeight = (screenHeight * .7f);
        Vector2 cardPoolCenter = new Vector2(-gameWidth / 2, 0);

        // Each ratio is how many cards of the current size fit across the play area; dividing by
        // the grid count below gives the scale factor that makes one row or column fill it.
        float widthOfCard = gameWidth / cards[0].sr.bounds.size.x; //! THIS IS IF = TO 1 ONLY, AND SETUP SO 1 UNIT = 1 PIXEL, DOES NOT WORK W/ PREBUILT SPRITES
        float heightOfCard = gameHeight / cards[0].sr.bounds.size.y; //! PREBUILT SPRITES ARE ASSUMING 1 UNIT = 100 PIXELS

        float widthCardExpand = widthOfCard / numCardsPerRow;
        float heightCardExpand = heightOfCard / numCardsPerColumn;

        float newCardSizeMultipliar;
        // The smaller factor is kept so the grid fits both ways; for example factors 4 and 3 with
        // a current scale of 0.5 give a new scale of 1.5.
        if (widthCardExpand <= heightCardExpand) { newCardSizeMultipliar = widthCardExpand; }
        else { newCardSizeMultipliar = heightCardExpand; }
        newCardSizeMultipliar = cards[0].transform.localScale.x * newCardSizeMultipliar;

        Vector3 newCardScale = new Vector3(newCardSizeMultipliar, newCardSizeMultipliar, .5f);


        cardTypeList = new List<int>();
        cardTypeList.AddRange(defaultCardTypeListValues);

        float cardHeight = 0f, cardWidth = 0f;
        List<MemoryGameCard> unusedCards = new List<MemoryGameCard>();

        // Each pair takes a random type still in cardTypeList and removes it afterwards, so no two
        // pairs share a face.
        for (int i = 0; i < amountOfPairs; i++)
        { //! THIS IS THE CORE TO READ
            int randInd = UnityEngine.Random.Range(0, cardTypeList.Count);

            for (int v = 0; v < 2; v++)
            {
                MemoryGameCard instCard = GetUnusedCard();
                instCard.StartCard(cardTypeList[randInd], newCardScale);
                unusedCards.Add(instCard);
                cardHeight = instCard.sr.bounds.size.y;
                cardWidth = instCard.sr.bounds.size.x;
            }

            cardTypeList.RemoveAt(randInd);
        }


        int cardsTotal = numCardsPerColumn * numCardsPerRow;
        // Odd boards get one extra card of type 0, the star.
        if (cardsTotal % 2 != 0)
        {
            MemoryGameCard instCard = GetUnusedCard();
            instCard.StartCard(0, newCardScale);
            unusedCards.Add(instCard);
            cardHeight = instCard.sr.bounds.size.y;
            cardWidth = instCard.sr.bounds.size.x;
        }


        int counter = 0, prevRow = 0, newCol = 0;
        // Cards are placed in random order left to right, starting a new row every numCardsPerRow
        // cards, in cardPool's local space.
        while (unusedCards.Count > 0)
        {
            if (counter % numCardsPerRow == 0) 
            { 
                prevRow++;
                newCol = 0;
            }

            int cardInd = UnityEngine.Random.Range(0, unusedCards.Count);
            MemoryGameCard c = unusedCards[cardInd];

            c.transform.transform.localPosition = new Vector2(newCol * c.sr.bounds.size.x, (prevRow - 1) * c.sr.bounds.size.y);

            unusedCards.RemoveAt(cardInd);
            newCol++; counter++;
        }

        // Shifts the pool so the grid is centred: x by half a row's width, y down by half the
        // total height, using the last card's size.
        cardPoolCenter.y -= (prevRow * cardHeight) / 2;
        cardPoolCenter.x = -(numCardsPerRow * cardWidth) / 2;
        cardPool.transform.position = cardPoolCenter;
    }

    public void CardTurned(MemoryGameCard c)
    {
        PlayTryFlipCardAS();

        // The star is marked found and kept out of turnedCards, so it stays face up; any card
        // already turned is flipped back after the delay.
        if (c.cardType == 0) //! -> Star meaning add number of chances
        {
            combo = 0;
            c.FoundPair();
            numberOfChances++;
            chancesLeftText.text = numberOfChances.ToString();
            canFlipCard = false;

            for (int i = turnedCards.Count - 1; i >= 0; i--) {
                turnedCards[i].pairing = false;
            }

            Invoke("TurnCardsBackOver", .75f);
        }
        else
        {
            if (turnedCards.Count == 1)
            {
                if (turnedCards[0].cardType == c.cardType) //! -> They match
                {
                    combo++;
                    PlaySuccessAS();
                    // Cones are half the score rounded up plus levels cleared: score 5 with 1
                    // level gives 3 + 1 = 4.
                    SetScore(score += 1);
                    SetCones(Mathf.CeilToInt(score * .5f) + completedLevels);
                    c.FoundPair(); turnedCards[0].FoundPair();
                    pairsFound++;
                    turnedCards.RemoveAt(0);
                }
                else //! -> They do not match
                {
                    // A miss costs one chance; pairing is cleared now and canFlipCard stays false
                    // until both cards turn back.
                    combo = 0;
                    numberOfChances--;
                    chancesLeftText.text = numberOfChances.ToString();
                    canFlipCard = false;
                    turnedCards.Add(c);

                    for (int i = turnedCards.Count - 1; i >= 0; i--)  {
                        turnedCards[i].pairing = false;
                    }

                    Invoke("TurnCardsBackOver", .75f);
                }
            }
            else turnedCards.Add(c); //! -> There were 0 turned and now there is 1
        }
    }

    private void PlaySuccessAS()
    {
        if (combo == 1) successAS1.Play();
        else if (combo == 2) successAS2.Play();
        else successAS3.Play();
    }
    private void PlaySuccessLevel() { successLevelAS.Play(); }
    private void PlayTryFlipCardAS() { tryflipCardAS.Play(); }
    private void PlayRetFlipCardAS() { retflipCardAS.Play(); }
    private void TurnCardsBackOver()
    {
        // Walks backwards so RemoveAt does not skip entries; the return sound plays once per
        // non-star card.
        for (int i = turnedCards.Count - 1; i >= 0; i--)
        {
            if (turnedCards[i].cardType != 0) PlayRetFlipCardAS();
            turnedCards[i].UnflipCard(); turnedCards.RemoveAt(i);
        }

        canFlipCard = true;
    }

    /// <summary>
    /// Probes random indices for a card not in play; after 1000 misses it returns cards[0] anyway,
    /// so the pool needs at least as many cards as the biggest board.
    /// </summary>
    private MemoryGameCard GetUnusedCard()
    {
        int counter = 0;

        do
        {
            int inst = UnityEngine.Random.Range(0, cards.Length);
            if (!cards[inst].IsInPlay()) return cards[inst];

            counter++;
        }
        while (counter < 1000);

        return cards[0];
    }

    public void StartEndBoard()
    {
        // isRestarting pauses Update and IsClickable for the 2 second message before EndBoard.
        completedLevels++;
        isRestarting = true;
        SetCones(Mathf.CeilToInt(score * .5f) + completedLevels);
        finalScoreText.text = "Well done!";
        finalScoreText.gameObject.SetActive(true);
        PlaySuccessLevel();
        Invoke("EndBoard", 2f);
    }

    private void EndBoard()
    {
        isRestarting = false;
        finalScoreText.gameObject.SetActive(false);
        // Growth is checked after levels 1, 4, 7 and so on, alternating cards per column (capped
        // at 4) and per row (capped at 5); across by down the boards go 2x2, 2x3, 3x3, 3x4, 4x4,
        // then 5x4 after level 16.
        if ((completedLevels + 2) % 3 == 0)
        {
            if (increaseColumns)
            {
                if (numCardsPerColumn < 4) numCardsPerColumn++;
            }
            else
            {
                if (numCardsPerRow < 5) numCardsPerRow++;
            }

            increaseColumns = !increaseColumns;
        }
        StartNewBoard();
    }

    /// <summary>
    /// Cards flip only mid-board, outside the end-of-board pause and any pending flip-back, and
    /// with no overlay screen open.
    /// </summary>
    public bool IsClickable() { return !isRestarting && isRunning && canFlipCard && !miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy; }

    public void GameOver() { OpenKeepPlayingScreen(); }

    public override void KeepPlaying()
    {
        combo = 0;
        // Refills chances with the same formula as StartNewBoard but keeps the current board and
        // its found pairs.
        numberOfChances = Mathf.RoundToInt( (numCardsPerRow * numCardsPerColumn) / 2) + 1;
        chancesLeftText.text = numberOfChances.ToString();
        isRunning = true;
        base.KeepPlaying();
    }

    public override void Restart()
    {
        //! Reset the game board variables
        numCardsPerColumn = initialAmountOfColumns;
        numCardsPerRow = initialAmountOfRows;
        increaseColumns = true;

        //! End the board / any leftover boards
        for (int i = 0; i < cards.Length; i++) {
            // Hides and parks the cards like ResetCard but leaves their flags; StartNewBoard
            // resets every card before the next deal.
            cards[i].sr.enabled = false;
            cards[i].transform.localScale = new Vector3(.5f, .5f, .5f);
            cards[i].transform.localPosition = new Vector3(100, 100, 0);
        }
        finalScoreText.gameObject.SetActive(false);
        instText.gameObject.SetActive(true);
        // With isRunning false, Update waits for the next click to start again from a 2 by 2
        // board.
        isRunning = false;
        isRestarting = false;
        base.Restart();
    }
}

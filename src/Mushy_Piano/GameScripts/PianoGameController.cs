/*
 * Runs a falling-tiles piano mini-game: pooled pieces are spawned in rows across four lanes, moved
 * down every frame, and scored when tapped. A piece reaching the lava line, or a tap that hits no
 * piece, shows an error and after two seconds opens the keep-playing screen; KeepPlaying knocks
 * away the visible pieces and resumes. Pieces report back through ClickedOnPiece and
 * SetPieceAsUnused, and movement pauses whenever an overlay screen is open. Speed grows with each
 * tap, and rows gain extra pieces at higher scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using TMPro;

public class PianoGameController : MiniGameController
{
    /// <summary>
    /// Local vertical distance between rows; a new row is spawned each time the pieces have moved
    /// this far.
    /// </summary>
    private const float VERT_SPACING = 2.4f;
    private const float STD_ASPECT_RATIO = 0.7503949f;
    private const float PIECES_SPEED = 2.75f;
    private const float PIECES_SPEED_INCREMENTER = .025f;

    [SerializeField] private Transform worldTransform;
    [SerializeField] private Transform piecesPool;
    [SerializeField] private GameObject mistakeGO;
    [SerializeField] private TextMeshProUGUI tapToStartText;
    [SerializeField] private SpriteRenderer chocolateLava;
    [SerializeField] private GameObject[] splashes;
    [SerializeField] private AudioSource splashAS;
    [SerializeField] private AudioSource splashOnScreenAS;

    private bool running;
    private bool gameOver;

    private int[] lanes = new int[] { 0, 1, 2, 3 };

    private int numLanesSpawned;

    /// <summary>
    /// Starts one spacing below zero so the first setup row lands at local y 0.
    /// </summary>
    private float lastPieceY = -VERT_SPACING;

    private float movementThresholdForNewPiece;

    /// <summary>
    /// World y at or below which a falling piece counts as missed.
    /// </summary>
    private float minPieceY;

    private float piecesSpeed;

    private float piecesClicked;

    private float topY;

    private float spawningY;

    private PianoGamePiece[] allPieces;

    private List<PianoGamePiece> usedGamePieces;
    private List<PianoGamePiece> unusedGamePieces;

    // Start is called before the first frame update
    void Start()
    {
        StartMinigame("Piano", 5);
        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);

        allPieces = piecesPool.GetComponentsInChildren<PianoGamePiece>();

        // The line starts at the bottom screen edge and, after the lava is placed there, rises by
        // the lava height minus half a piece height; for example bottom -5, lava 2 and piece 1.6
        // give -5 + 2 - 0.8 = -3.8.
        minPieceY = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).y;
        topY = Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height)).y;
        chocolateLava.transform.position = new Vector3(0f, minPieceY, 0f);
        minPieceY += chocolateLava.GetComponent<SpriteRenderer>().bounds.size.y - allPieces[0].GetComponent<PianoGamePiece>().mainRenderer.bounds.size.y * 0.5f;

        // Scales the world by the screen's width to height ratio against a reference of about
        // 0.75; 1080 by 1920 gives 0.5625 / 0.7504 ≈ 0.75, shrinking everything for the narrower
        // screen.
        float aspectMult = (float)Screen.width / (float)Screen.height;
        float widthMult = aspectMult / STD_ASPECT_RATIO;
        worldTransform.localScale = new Vector3(widthMult, widthMult, widthMult);
        SetupNewGame();
    }

    private void SetupNewGame()
    {
        tapToStartText.gameObject.SetActive(true);

        usedGamePieces = new List<PianoGamePiece>();
        unusedGamePieces = new List<PianoGamePiece>();

        mistakeGO.SetActive(false);
        for (int i = 0; i < splashes.Length; i++)
        {
            splashes[i].SetActive(false);
        }

        // Every pooled piece goes into the unused list and is hidden and made unclickable by
        // SetGameController.
        for (int i = 0; i < allPieces.Length; i++)
        {
            unusedGamePieces.Add(allPieces[i]);
            allPieces[i].SetGameController(this);
        }

        SetScore(0);
        SetCones(0);

        movementThresholdForNewPiece = 0;
        piecesClicked = 0;
        lastPieceY = -VERT_SPACING;
        piecesSpeed = PIECES_SPEED;
        gameOver = false;

        // Seven rows stacked upward from local y 0 in steps of 2.4 are laid out before the first
        // tap.
        for (int i = 0; i < 7; i++)
        {
            SpawnNewLane();
        }
    }

    private void StartGame()
    {
        running = true;
        tapToStartText.gameObject.SetActive(false);
    }

    private void EliminateOnesAfterCenter()
    {
        // Make first one click and others after vanish
        for (int i = 0; i < usedGamePieces.Count; i++)
        {
            if (usedGamePieces[i].transform.position.y <= topY)
            {
                usedGamePieces[i].Click(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves while the game waits for its first tap, after a mistake, or while any
        // overlay screen is open.
        if (running && !miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy)
        {
            float moveAmount = Time.deltaTime * piecesSpeed;

            List<PianoGamePiece> listOfMistakes = null;
            for (int i = 0; i < usedGamePieces.Count; i++)
            {
                // Pieces in their post-tap countdown are left to physics; only untouched pieces
                // are slid down, in local space.
                if (!usedGamePieces[i].CheckTimeToDelete())
                {
                    Vector3 newPos = usedGamePieces[i].transform.localPosition;
                    newPos.y -= moveAmount;
                    usedGamePieces[i].transform.localPosition = newPos;

                    // Check mistakes
                    if (usedGamePieces[i].transform.position.y <= minPieceY && listOfMistakes == null)
                    {
                        // The first piece found at or below the line starts the mistake list; any
                        // other used piece within 0.25 above the line joins it, so pieces level
                        // with it splash together, and the scan stops there.
                        listOfMistakes = new List<PianoGamePiece>();
                        listOfMistakes.Add(usedGamePieces[i]);

                        for (int j = 0; j < usedGamePieces.Count; j++)
                        {
                            if (j != i)
                            {
                                if (usedGamePieces[j].transform.position.y <= minPieceY + 0.25f)
                                {
                                    listOfMistakes.Add(usedGamePieces[j]);
                                }
                            }
                        }

                        break;
                    }
                }
            }

            // Check mistakes
            if (listOfMistakes != null && listOfMistakes.Count > 0)
            {
                // Create play mistake effect
                for (int i = 0; i < listOfMistakes.Count; i++)
                {
                    // Each splash is drawn at the piece's x on the lava line, and the piece goes
                    // back to the pool.
                    Vector3 errorPos = listOfMistakes[i].transform.position;
                    errorPos.y = minPieceY;
                    ShowError(errorPos, false);

                    listOfMistakes[i].RecyclePiece();
                }

                StartGameOver();
            }

            lastPieceY -= moveAmount;
            movementThresholdForNewPiece += moveAmount;
            // Any distance past 2.4 is dropped when the counter resets, and each new row appears
            // at the fixed spawn height.
            if (movementThresholdForNewPiece > VERT_SPACING)
            {
                SpawnNewLane(true);
                movementThresholdForNewPiece = 0;
            }
        }
    }

    private void SpawnNewLane(bool afterStart = false)
    {
        // Get the number of times it will spawn a new piece
        int iterations = 0;
        // Extra pieces per row unlock by score: from 500 points, tap counts divisible by 3 allow
        // up to three pieces; from 100, counts divisible by 2 allow up to two; otherwise one. Each
        // tap adds 10 points, so 100 takes 10 taps.
        if (score >= 500 && piecesClicked % 3 == 0f)
            iterations = 3;
        else if (score >= 100 && piecesClicked % 2 == 0f)
            iterations = 2;
        // Random.Range with ints excludes the maximum, so iterations 3 yields 0 to 2; with 0 it
        // returns 0.
        int numberOfChangesToSpawn = UnityEngine.Random.Range(0, iterations);

        // Get all the lanes
        List<int> lanesTemp = new List<int>(lanes);
        // The loop runs one more time than the drawn number, so 0 to 2 gives 1 to 3 pieces, and
        // removing each chosen lane keeps the pieces of a row on different lanes.
        for (int i = 0; i <= numberOfChangesToSpawn; i++)
        {
            int lane = UnityEngine.Random.Range(0, lanesTemp.Count);
            PianoGamePiece p = GetUnusedPiece();

            // Rows spawned during play use spawningY, the world height of the top setup row, so
            // they appear at that height; setup rows stack on lastPieceY instead.
            if (afterStart)
            {
                p.Initialize(lanesTemp[lane], spawningY, afterStart);
            }
            else
            {
                p.Initialize(lanesTemp[lane], lastPieceY + VERT_SPACING, afterStart);
            }

            lanesTemp.RemoveAt(lane);
            usedGamePieces.Add(p);

            // Only the last setup row's position is kept, making it the base for the next setup
            // row and the spawn height during play. Pieces in one row share a y because lastPieceY
            // changes only after the last piece.
            if(i == numberOfChangesToSpawn && !afterStart)
            {
                lastPieceY = p.transform.localPosition.y;
                spawningY = p.transform.position.y;
            }
        }
    }

    public void ClickedOnPiece(int lane)
    {
        // The first tap on a piece both starts the game and scores; after a mistake, gameOver
        // blocks this until KeepPlaying or Restart clears it.
        if (!gameOver && !running)
        {
            StartGame();
        }

        if (running)
        {
            // Each tap adds 10 points and 0.025 to the speed, so after 40 taps pieces fall at 3.75
            // instead of 2.75 local units per second.
            piecesClicked++;
            SetScore(score + 10);

            // One cone every seventh tapped piece: taps 7, 14, 21 and so on.
            if (piecesClicked % 7 == 0f)
            {
                SetCones(iceCreamCones + 1);
            }

            // Increase speed
            piecesSpeed += PIECES_SPEED_INCREMENTER;
        }
    }

    public void SetPieceAsUnused(PianoGamePiece p)
    {
        usedGamePieces.Remove(p);
        // The guard keeps a piece from being listed twice if it is recycled more than once.
        if (!unusedGamePieces.Contains(p))
        {
            unusedGamePieces.Add(p);
        }
    }

    private PianoGamePiece GetUnusedPiece()
    {
        int x = 0;
        // Handed-out pieces stay in the unused list, so each random pick is checked for being
        // hidden and unclickable; after 1000 failed picks the first entry is returned regardless.
        do
        {
            int id = UnityEngine.Random.Range(0, unusedGamePieces.Count);

            if (unusedGamePieces[id].IsAvailableToSpawn())
            {
                return unusedGamePieces[id];
            }
            x++;
        } while (x < 1000);
        return unusedGamePieces[0];
    }

    private void StartGameOver()
    {
        running = false;
        gameOver = true;

        // Invoked by method name after 2 seconds, so renaming GameOver stops the keep-playing
        // screen from opening.
        Invoke("GameOver", 2f);
    }

    public void GameOver()
    {
        OpenKeepPlayingScreen();
    }

    public override void Restart()
    {
        // Fresh lists and seven new rows are built before the base class restarts the round.
        SetupNewGame();
        base.Restart();
    }

    public override void KeepPlaying()
    {
        running = true;
        gameOver = false;
        mistakeGO.SetActive(false);

        base.KeepPlaying();

        // Runs after gameOver is cleared because Click ignores taps while IsClickable is false;
        // every used piece at or below the top screen edge is knocked away without points.
        EliminateOnesAfterCenter();
    }

    private void ShowError(Vector3 errorPos, bool mistake = true)
    {
        // A missed tap shows the single mistake marker 0.25 below the tap; a piece reaching the
        // lava takes the first inactive splash 0.65 above the point instead, and nothing is shown
        // when every splash is in use.
        if (mistake)
        {
            splashOnScreenAS.Play();
            mistakeGO.SetActive(true);

            errorPos.y -= 0.25f;
            mistakeGO.transform.position = errorPos;
        }
        else
        {
            // Get unused splash
            for (int i = 0; i < splashes.Length; i++)
            {
                if (!splashes[i].activeInHierarchy)
                {
                    splashAS.Play();

                    splashes[i].SetActive(true);

                    errorPos.y += 0.65f;
                    splashes[i].transform.position = errorPos;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reached when a tap lands on this object instead of a piece, which counts as a mistake; the
    /// marker's z is fixed at -9.
    /// </summary>
    private void OnMouseDown()
    {
        if (running && !miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = -9;
            ShowError(mousePos);
            StartGameOver();
        }       
    }

    public bool IsClickable()
    {
        // Also false after a mistake, which makes pieces ignore taps until KeepPlaying or Restart
        // clears gameOver.
        return !gameOver && !miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy;
    }
}

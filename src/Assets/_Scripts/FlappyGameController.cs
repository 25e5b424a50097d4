/*
 * Runs a side-scrolling flap minigame in which the world layers slide left while the smooshy stays
 * near the left edge. Start places three obstacles and the first background pieces, then waits for
 * a click. During play, Update scrolls three layers at different speeds, scores each obstacle the
 * smooshy passes, recycles obstacles and background pieces that have left the screen, and calls
 * the smooshy's per-frame update. The smooshy reports a hit through StartGameOver. KeepPlaying or
 * Restart then clears the placement chains, moves the layers back to the origin and lays
 * everything out again.
 */
using System;
using UnityEngine;
using TMPro;

public class FlappyGameController : MiniGameController {

    [SerializeField] FlappyGameSmooshy smooshy;
    [SerializeField] Transform worldLayer0, worldLayer1, worldLayer2, worldLayer1Pool, worldLayer2Pool;
    /// <summary>
    /// Filled in Start from the children of the two pool transforms, and scanned every frame for
    /// pieces to recycle.
    /// </summary>
    FlappyGameBackgroundLayer[] worldLayer1PoolObjs, worldLayer2PoolObjs;
    [SerializeField] TextMeshProUGUI instText;
    [SerializeField] GameObject obstaclePrefab;
    [SerializeField] AudioClip[] possibleFlaps;
    /// <summary>
    /// World x two units left of the screen's left edge; an obstacle already passed is recycled
    /// once it is further left than this.
    /// </summary>
    float minObstacleX;
    /// <summary>
    /// smooshyKinematic records whether SetKinematic has been applied, so each pause or unpause
    /// calls the smooshy only once.
    /// </summary>
    bool isRunning = false, smooshyKinematic;

    /// <summary>
    /// worldSpeedVec is reused each frame; only its x is rewritten, as worldSpeed times the frame
    /// time.
    /// </summary>
    Vector3 zAxis = new Vector3(0, 0, 1), worldSpeedVec = Vector3.zero;
    float worldSpeed = -2;
    /// <summary>
    /// Three obstacles, created on first layout and then reused forever.
    /// </summary>
    FlappyGameObstacle[] allObs = new FlappyGameObstacle[3];
    [SerializeField] AudioSource hitAS, dingAS, flapAS;

    /// <summary>
    /// Last piece placed in each chain; the next obstacle or background piece is positioned after
    /// it, and null means the chain starts fresh.
    /// </summary>
    Transform lastObstaclePositionedTransform, lastWorldLayer1PositionedTransform, lastWorldLayer2PositionedTransform;

    private void Start () {

        StartMinigame ("FlappySmooshy", 0);

        AppManager.instance.GetAnalyticsManager ().ReportMinigamePlayed (minigameName);
        minObstacleX = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0)).x - 2;

        smooshy.SetController (this);
        instText.gameObject.SetActive (true);

        worldLayer1PoolObjs = worldLayer1Pool.GetComponentsInChildren<FlappyGameBackgroundLayer> ();
        worldLayer2PoolObjs = worldLayer2Pool.GetComponentsInChildren<FlappyGameBackgroundLayer> ();

        SetLayer1BGPositions (3);
        SetLayer2BGPositions (2);
        SetObsPositions ();
    }

    public void PlayFlapSound () {
        // Range over ints excludes 10, so only 9 passes the check below: about one flap in ten
        // uses the second clip.
        int randomSnd = UnityEngine.Random.Range (0, 10);
        if (randomSnd > 8) {
            flapAS.clip = possibleFlaps [1];
        } else {
            flapAS.clip = possibleFlaps [0];
        }
        flapAS.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
        flapAS.Play ();
    }

    void SetLayer1BGPositions (int num) {
        int numPositioned = 0;
        do {
            // Keeps drawing random pool entries, skipping pieces already shown, until num have
            // been placed, so the pool needs at least num free pieces or this never returns.
            int randomLayer1 = UnityEngine.Random.Range (0, worldLayer1PoolObjs.Length);
            if (!worldLayer1PoolObjs [randomLayer1].BeingShown ()) {
                // Each new piece is placed relative to the last one placed and then becomes the
                // new tail of the chain.
                worldLayer1PoolObjs [randomLayer1].SetPosition (worldLayer1, lastWorldLayer1PositionedTransform);
                lastWorldLayer1PositionedTransform = worldLayer1PoolObjs [randomLayer1].transform;
                numPositioned++;
            }
        } while (numPositioned < num);
    }

    void SetLayer2BGPositions (int num) {
        int numPositioned = 0;
        do {
            int randomLayer2 = UnityEngine.Random.Range (0, worldLayer2PoolObjs.Length);
            if (!worldLayer2PoolObjs [randomLayer2].BeingShown ()) {
                worldLayer2PoolObjs [randomLayer2].SetPosition (worldLayer2, lastWorldLayer2PositionedTransform);
                lastWorldLayer2PositionedTransform = worldLayer2PoolObjs [randomLayer2].transform;
                numPositioned++;
            }
        } while (numPositioned < num);
    }

    void SetObsPositions () {
        // Creates each missing obstacle under worldLayer0 so it scrolls with that layer, then
        // chains all three, each after the previous one.
        int j = 0;
        do {
            if (allObs [j] == null) {
                allObs [j] = Instantiate (obstaclePrefab, worldLayer0).GetComponent<FlappyGameObstacle> ();
            }
            allObs [j].PositionObstacle (lastObstaclePositionedTransform, score);
            lastObstaclePositionedTransform = allObs [j].transform;
            j++;
        } while (j < allObs.Length);
    }

    void Update () {
        if (isRunning && smooshy.isAlive) {

            #region pausing / smooshy rb
            // While the quit screen is open, the smooshy's body is frozen; it is released when the
            // screen closes.
            if (quitScreen.activeInHierarchy) {
                if (!smooshyKinematic) {
                    smooshyKinematic = true;
                    smooshy.SetKinematic ();
                }
            } else {
                if (smooshyKinematic) {
                    smooshy.UnsetKinematic ();
                    smooshyKinematic = false;
                }
            }
            #endregion
        }
        // Scrolling, scoring and smooshy input all stop while any of the three overlay screens is
        // open.
        if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy) {
            if (isRunning && smooshy.isAlive) {
                // At 60 fps, -2 × 0.0167 ≈ -0.033 units per frame for the obstacle layer, then
                // 0.025 and 0.0033 for the slower layers.
                worldSpeedVec.x = worldSpeed * Time.deltaTime;
                float smooshyXPos = smooshy.transform.position.x;
                for (int i = 0; i < allObs.Length; i++) {
                    #region Obstacles
                    // An obstacle scores once, on the frame the smooshy's x passes it, and is
                    // recycled only after it has been passed.
                    if (allObs [i].aheadOfSmooshy) {
                        if (smooshyXPos > allObs [i].transform.position.x) {
                            allObs [i].aheadOfSmooshy = false;
                            SetScore (score += 1);
                            SetCones (score);

                            dingAS.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
                            dingAS.Play ();
                        }
                    } else {
                        if (allObs [i].transform.position.x < minObstacleX) {
                            // Moved to just after the obstacle placed most recently, so the three
                            // obstacles keep cycling ahead of the smooshy.
                            allObs [i].PositionObstacle (lastObstaclePositionedTransform, score);
                            lastObstaclePositionedTransform = allObs [i].transform;
                        }
                    }
                    #endregion
                }
                #region BGs
                for (int i = 0; i < worldLayer1PoolObjs.Length; i++) {
                    // A replacement is placed before the retiring piece goes back to the pool, so
                    // the shown count stays the same.
                    if (worldLayer1PoolObjs [i].BeingShown () && worldLayer1PoolObjs [i].CheckIfShouldBeHidden ()) {
                        SetLayer1BGPositions (1);
                        worldLayer1PoolObjs [i].ResetHiddenBackground (worldLayer1Pool);
                    }
                }
                for (int i = 0; i < worldLayer2PoolObjs.Length; i++) {
                    if (worldLayer2PoolObjs [i].BeingShown () && worldLayer2PoolObjs [i].CheckIfShouldBeHidden ()) {
                        SetLayer2BGPositions (1);
                        worldLayer2PoolObjs [i].ResetHiddenBackground (worldLayer2Pool);
                    }
                }
                #endregion
                #region BG Movement
                // Different speeds give a parallax effect: layer 1 moves at 0.75 and layer 2 at
                // 0.1 of the obstacle layer.
                worldLayer0.Translate (worldSpeedVec);
                worldLayer1.Translate (worldSpeedVec * 0.75f);
                worldLayer2.Translate (worldSpeedVec * 0.1f);
                #endregion
                smooshy.DoUpdate ();
            }
        }
    }

    private void OnMouseDown () {
        if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy) {
            // A click starts play only from the waiting state and only with no overlay screen
            // open.
            if (!isRunning) {
                StartGame ();
            }
        }
    }

    void StartGame () {
        Debug.Log ("START GAME");
        isRunning = true;
        SetScore (0);
        SetCones (0);
        smooshy.StartGame ();
        instText.gameObject.SetActive (false);
    }

    public void StartGameOver () {
        // The hit sound plays at once; the keep-playing screen opens 0.25 seconds later, with
        // GameOver called by name.
        Invoke ("GameOver", 0.25f);
        hitAS.Play ();
    }

    private void GameOver () {
        OpenKeepPlayingScreen ();
    }

    public override void KeepPlaying () {
        // Reset
        lastObstaclePositionedTransform = null;
        lastWorldLayer1PositionedTransform = null;
        lastWorldLayer2PositionedTransform = null;

        worldLayer1.position = worldLayer2.position = worldLayer0.position = Vector3.zero;
        // Play resumes at once without a click, and the score is kept, so the new obstacles use
        // the current score for their gap.
        isRunning = true;
        smooshy.ResetSmooshy ();
        smooshy.StartGame ();
        // Called after StartGame so gravity starts reduced; the first flap restores the normal
        // gravity.
        smooshy.SetAlternativeGravityScale ();

        SetObsPositions ();
        // Every piece goes back to its pool first, so the 3 and 2 placements below can always find
        // free pieces.
        for (int i = 0; i < worldLayer1PoolObjs.Length; i++) {
            worldLayer1PoolObjs [i].ResetHiddenBackground (worldLayer1Pool);
        }
        for (int i = 0; i < worldLayer2PoolObjs.Length; i++) {
            worldLayer2PoolObjs [i].ResetHiddenBackground (worldLayer2Pool);
        }
        SetLayer1BGPositions (3);
        SetLayer2BGPositions (2);
        base.KeepPlaying ();
    }

    public override void Restart () {
        // Reset
        lastObstaclePositionedTransform = null;
        lastWorldLayer1PositionedTransform = null;
        lastWorldLayer2PositionedTransform = null;

        worldLayer1.position = worldLayer2.position = worldLayer0.position = Vector3.zero;

        // Unlike KeepPlaying, the smooshy is not started, so its gravity stays at zero and play
        // waits for a click with the instructions shown.
        isRunning = false;
        smooshy.ResetSmooshy ();

        SetObsPositions ();
        for (int i = 0; i < worldLayer1PoolObjs.Length; i++) {
            worldLayer1PoolObjs [i].ResetHiddenBackground (worldLayer1Pool);
        }
        for (int i = 0; i < worldLayer2PoolObjs.Length; i++) {
            worldLayer2PoolObjs [i].ResetHiddenBackground (worldLayer2Pool);
        }
        SetLayer1BGPositions (3);
        SetLayer2BGPositions (2);

        instText.gameObject.SetActive (true);
        base.Restart ();
    }
}

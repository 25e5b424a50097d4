/*
 * Runs a bubble-shooter mini-game on a 10-row, 9-column grid of pooled bubbles, where a cell is
 * filled when its bubble is active and empty when it is hidden. Start builds the pools and layout
 * once, and StartNewGame and StartNewGrid reset a level, fill the grid and put a shot bubble at
 * the shooter. Each frame, Update reads touch or mouse input. HandleTouchMove ray-casts an aim
 * line that bounces off side walls and draws it with pooled dots, and HandleTouchUp launches the
 * bubble. When it lands, AddBubble places it in an empty cell, CheckMatchesForBall clears
 * same-type clusters and cut-off bubbles, and TryToSpawnNewBubble advances the level, spawns the
 * next shot or ends the game.
 */
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;

public class BubblesGameController : MiniGameController
{
    [SerializeField] Transform shooter;
    /// <summary>
    /// Needs at least 91 bubbles: BuildGrid takes 90 cells, SpawnNewBubble takes one more, and
    /// GetAvailableBubble fails on an empty pool.
    /// </summary>
    [SerializeField] Transform bubblesPool;
    [SerializeField] Transform gridHolder;
    [SerializeField] Transform worldTransform;
    [SerializeField] Transform topWall;
    [SerializeField] GameObject dotPrefab;
    [SerializeField] TextMeshProUGUI movesText;
    [SerializeField] TextMeshProUGUI levelText;
    [SerializeField] TextMeshProUGUI scoreText;
    [SerializeField] TextMeshProUGUI targetText;

    bool mouseDown;
    /// <summary>
    /// Every bubble under bubblesPool, collected once in Start; StartNewGrid rebuilds the free list
    /// from this array.
    /// </summary>
    BubblesGameBubble[] allBubbles;
    List<Vector2> dots;
    List<GameObject> dotsPool;
    /// <summary>
    /// The bubble at or flying from the shooter; Update ignores input while it is null or already
    /// launched.
    /// </summary>
    BubblesGameBubble currentBubble;

    /// <summary>
    /// Free bubbles used as a stack: GetAvailableBubble pops from the end, and TryToSpawnNewBubble
    /// pushes the spent shot back.
    /// </summary>
    List<BubblesGameBubble> inactiveBubbles;
    /// <summary>
    /// The same-type cluster grown by CheckMatchesForBall, cleared and reused on each call.
    /// </summary>
    List<BubblesGameBubble> matchList;
    /// <summary>
    /// Indexed as gridBubbles[row][column]; row 0 is the anchor row that CheckForDisconnected
    /// starts from and that AddLine refills.
    /// </summary>
    List<List<BubblesGameBubble>> gridBubbles;


    const int ROWS = 10;
    const int COLUMNS = 9;
    /// <summary>
    /// With ROWS at 10, BuildGrid shows rows 0 to 3 and hides rows 4 to 9.
    /// </summary>
    const int STARTING_EMPTY_LINES = 7;
    /// <summary>
    /// Also used as the number of moves per level in StartNewGrid.
    /// </summary>
    const int MAX_PREVIEW_DOTS = 15;
    /// <summary>
    /// Level n needs 150 + 50 × (n − 1) points: 150, then 200, then 250.
    /// </summary>
    const int INIT_SCORE_TARGET = 150;
    const int SCORE_TARGET_INCREMENTER = 50;
    /// <summary>
    /// World units between preview dots along a path segment.
    /// </summary>
    const float PREVIEW_DOTS_GAP = 0.5f;
    int emptyLines;
    int bubblesLevel;
    int bubblesMoves;
    int bubblesScore;
    int bubblesTarget;
    /// <summary>
    /// Scale applied to worldTransform; it stays 1 unless the screen is narrower than a 0.6
    /// width-to-height ratio.
    /// </summary>
    float aspPerc = 1;

    /// <summary>
    /// Width of one bubble sprite, which sets the grid spacing.
    /// </summary>
    [HideInInspector]
    public float tileSize;

    /// <summary>
    /// Half the grid width minus half a tile: (9 − 1) / 2 = 4 tiles. It is public and not read in
    /// this class.
    /// </summary>
    [HideInInspector]
    public float gridOffsetX;

    /// <summary>
    /// Full grid height minus half a tile: 10 − 0.5 = 9.5 tiles.
    /// </summary>
    [HideInInspector]
    public float gridOffsetY;

    /// <summary>
    /// Gates Update. It is false at load and after GameOver, and SetRunning sets it true 0.1 s
    /// after StartNewGame.
    /// </summary>
    bool isRunning = false;

    void Start()
    {
        minigameName = "Bubbles";
        // World y of the bottom screen edge; the shooter is placed one unit above it.
        float wallPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;

        dots = new List<Vector2>();
        dotsPool = new List<GameObject>();
        inactiveBubbles = new List<BubblesGameBubble>();
        allBubbles = bubblesPool.GetComponentsInChildren<BubblesGameBubble>();
        for (int i = 0; i < allBubbles.Length; i++)
        {
            inactiveBubbles.Add(allBubbles[i]);
            allBubbles[i].gameObject.SetActive(false);
        }

        // Dot alpha fades along the aim line: the first dot gets 14/15, each later one 1/15 less,
        // and the fifteenth reaches 0.
        float alphaDiff = (float)1 / MAX_PREVIEW_DOTS;
        float initA = 1;
        for (int i = 0; i < MAX_PREVIEW_DOTS; i++)
        {

            GameObject dot = Instantiate(dotPrefab);
            SpriteRenderer dotSR = dot.GetComponent<SpriteRenderer>();
            Color dotColor = dotSR.color;
            dotColor.a = initA - alphaDiff;
            initA -= alphaDiff;
            dotSR.color = dotColor;
            dot.SetActive(false);
            dotsPool.Add(dot);
        }

        // Grid spacing comes from the first pooled bubble's sprite width.
        tileSize = allBubbles[0].GetComponent<SpriteRenderer>().bounds.size.x;
        gridOffsetX = COLUMNS * tileSize * (float)0.5;
        gridOffsetY = ROWS * tileSize;
        gridOffsetX -= tileSize * (float)0.5;
        gridOffsetY -= tileSize * (float)0.5;

        //Compensate for ASP ratio.
        float minRat = (float)0.6;
        // Example: a 1080×2400 screen gives 0.45, so aspPerc becomes 0.45 / 0.6 = 0.75 and the
        // world shrinks to 75%.
        float actualRat = (float)Screen.width / (float)Screen.height;
        if (actualRat < minRat)
        {
            aspPerc = actualRat / minRat;            
            worldTransform.localScale *= aspPerc;
        }


        float goodTopPosition = Screen.height - Camera.main.WorldToScreenPoint(topWall.position).y;

        Vector3 pos = shooter.position;
        pos.y = wallPosition + 1;
        shooter.position = pos;

        // gridHolder keeps this controller's local x and z, with y at −3.2. BuildGrid later resets
        // x and z to 0.
        Vector3 lPos = transform.localPosition;
        lPos.y = -3.2f;
        gridHolder.localPosition = lPos;
        StartNewGame();
    }

    /// <summary>
    /// Resets level and score and starts level 1 through StartNewGrid. Input is not read until
    /// SetRunning fires 0.1 s later, and Restart reuses this path.
    /// </summary>
    public void StartNewGame()
    {
        Invoke("SetRunning", (float)0.1);
        bubblesLevel = 0;
        bubblesScore = 0;
        emptyLines = STARTING_EMPTY_LINES;
        StartNewGrid();
    }

    void SetRunning() {
        isRunning = true;
    }

    void StartNewGrid()
    {
        currentBubble = null;
        // The free list is rebuilt from allBubbles, not from the old list, so bubbles held by the
        // old grid and the old shot are reclaimed and reparented to the pool.
        inactiveBubbles = new List<BubblesGameBubble>();
        matchList = new List<BubblesGameBubble>();

        for (int i = 0; i < allBubbles.Length; i++)
        {
            inactiveBubbles.Add(allBubbles[i]);

            allBubbles[i].transform.parent = bubblesPool;
            allBubbles[i].gameObject.SetActive(false);
        }

        // The target uses the level before the increment below, so level 1 gets 150.
        SetTarget(INIT_SCORE_TARGET + (SCORE_TARGET_INCREMENTER * bubblesLevel));
        SetScore(0);
        SetLevel(++bubblesLevel);
        SetMoves(MAX_PREVIEW_DOTS);

        // BuildGrid must run first: both calls pop from inactiveBubbles, and the grid takes 90 of
        // them.
        BuildGrid();
        SpawnNewBubble();

    }

   
    void SetScore(int s)
    {
        bubblesScore = s;
        scoreText.text = "Score: " + bubblesScore;
    }

    void SetTarget(int t)
    {
        bubblesTarget = t;
        targetText.text = "Target: " + bubblesTarget;
    }

    void SetLevel(int l)
    {
        bubblesLevel = l;
        levelText.text = "Level: " + bubblesLevel;
    }

    void SetMoves(int m)
    {
        bubblesMoves = m;
        movesText.text = "Left: " + bubblesMoves;
    }

    void BuildGrid()
    {
        gridHolder.localPosition = Vector3.zero;
        gridBubbles = new List<List<BubblesGameBubble>>();
        for (int i = 0; i < ROWS; i++)
        {

            List<BubblesGameBubble> currentRow = new List<BubblesGameBubble>();
            for (int j = 0; j < COLUMNS; j++)
            {
                BubblesGameBubble bubble = GetAvailableBubble();

                // InitializeBubble takes the column first, then the row.
                bubble.InitializeBubble(this, j, i);
                currentRow.Add(bubble);

                bubble.transform.parent = gridHolder;

                // gridBubbles.Count equals the current row index here, because the row is appended
                // after this loop. With emptyLines at 7, rows with index above 3 start hidden.
                if (gridBubbles.Count > (ROWS - emptyLines))
                {
                    bubble.gameObject.SetActive(false);
                }
            }
            gridBubbles.Add(currentRow);
        }

        // Only y is set, so after the reset above the holder sits at (0, −3.2, 0).
        Vector3 pos = gridHolder.localPosition;
        pos.y = -3.2f;
        gridHolder.localPosition = pos;
    }

    BubblesGameBubble GetAvailableBubble()
    {
        // Takes the last free bubble; an empty list throws ArgumentOutOfRangeException.
        BubblesGameBubble bubble = inactiveBubbles[inactiveBubbles.Count - 1];
        inactiveBubbles.RemoveAt(inactiveBubbles.Count - 1);
        return bubble;
    }

    void SpawnNewBubble()
    {
        currentBubble = GetAvailableBubble();
        // Gets −1, −1 instead of a grid cell.
        currentBubble.InitializeBubble(this, -1, -1);
        currentBubble.transform.localPosition = shooter.transform.localPosition;
    }

    void HandleTouchDown(Vector2 touch)
    {

    }

    void HandleTouchUp(Vector2 touch)
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(touch);
        Vector2 directionIn = new Vector2(mousePosition.x - shooter.position.x, mousePosition.y - shooter.position.y);
        // The aim is reversed to run from the pointer to the shooter. A pointer below-left of the
        // shooter fires up-right.
        directionIn *= -1;

        // Launches only if the last HandleTouchMove built a path of at least two points. dots is
        // not cleared here, so it keeps that path until the next move.
        if (dots == null || dots.Count < 2)
        {
            return;
        }

        if (currentBubble)
        {
            currentBubble.LaunchBubble(directionIn);
        }
        foreach (GameObject go in dotsPool)
        {
            go.SetActive(false);
        }
    }

    void HandleTouchMove(Vector2 touch)
    {

        if (dots == null || currentBubble == null)
        {
            return;
        }
        // The preview is rebuilt from scratch on every call.
        dots.Clear();
        foreach (GameObject go in dotsPool)
        {
            go.SetActive(false);
        }
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(touch);
        Vector2 directionIn = new Vector2(mousePosition.x - shooter.position.x, mousePosition.y - shooter.position.y);
            directionIn *= -1;
            // If the ray hits nothing, dots stays empty and the next release will not launch.
            var hit = Physics2D.Raycast(shooter.position, directionIn);
            if (hit.collider != null)
            {
            dots.Add(shooter.position);
                // A side-wall hit continues the path as a bounce; any other hit ends it.
                if (hit.collider.tag == "BubblesSidewall")
                {
                    DoRayCast(hit, directionIn);
                }
                else
                {
                    dots.Add(hit.point);
                    DrawPaths();
                }

            }
        
    }

    /// <summary>
    /// Adds the wall hit point and casts the reflected ray, recursing once per wall bounce until
    /// the ray hits something else or nothing. Both endings draw the path.
    /// </summary>
    void DoRayCast(RaycastHit2D previousHit, Vector2 directionIn)
    {
        dots.Add(previousHit.point);

        float angleIn = Mathf.Atan2(previousHit.normal.y, previousHit.normal.x);
        // Mirror bounce. Moving up-left at 135° into a left wall whose normal points right (0°)
        // gives angleOut = 0 + (0 − 135°) = −135°. The negated cosine and sine below give (0.71,
        // 0.71), which is up-right.
        float angleOut = angleIn + (angleIn - Mathf.Atan2(directionIn.y, directionIn.x));

        Vector2 newDirectionIn = new Vector2(-Mathf.Cos(angleOut), -Mathf.Sin(angleOut));
        // The next ray starts 2 units along the new direction so it does not hit the same wall
        // again. The drawn path still runs from this hit point to the next one.
        Vector2 newOrigin = previousHit.point + 2f * newDirectionIn;

        var hit = Physics2D.Raycast(newOrigin, newDirectionIn);
        if (hit.collider != null)
        {
            if (hit.collider.tag == "BubblesSidewall")
            {
                DoRayCast(hit, newDirectionIn);
            }

            else
            {
                dots.Add(hit.point);

                DrawPaths();
            }

        }
        else
        {
            DrawPaths();
        }
    }

    void Update()
    {

        if (isRunning)
        {
            if (dots == null || currentBubble == null || (currentBubble != null && currentBubble.HasLaunched()))
            {
                return;
            }

            // A touch takes priority; the return skips the mouse checks for that frame.
            if (Input.touches.Length > 0)
            {
                Touch t = Input.touches[0];
                if (t.phase == TouchPhase.Began)
                {
                    HandleTouchDown(t.position);
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    HandleTouchUp(t.position);
                }

                else if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
                {
                    HandleTouchMove(t.position);
                }
                return;
            }

            // With a mouse, a press sets mouseDown, a held button previews every frame, and the
            // release launches.
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = true;
                HandleTouchDown(Input.mousePosition);
            }

            else if (Input.GetMouseButtonUp(0))
            {

                mouseDown = false;
                HandleTouchUp(Input.mousePosition);
            }

            else if (mouseDown)
            {
                HandleTouchMove(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// Needs at least two points. The index is shared across segments, so all segments together
    /// show at most 15 dots.
    /// </summary>
    void DrawPaths()
    {
        if (dots.Count > 1)
        {
            foreach (GameObject go in dotsPool)
            {
                go.SetActive(false);
            }
            int index = 0;
            for (int i = 1; i < dots.Count; i++)
            {
                DrawSubPath(i - 1, i, ref index);
            }
        }
    }

    void DrawSubPath(int start, int end, ref int index)
    {
        float distance = Vector2.Distance(dots[start], dots[end]);

        // Example: a segment 3.2 long gives round(6.4) = 6 dots at fractions 0, 1/6 … 5/6 of its
        // length. The end point is left to the next segment's start. Below 0.25 the count is 0,
        // percInc becomes infinity, and only the start dot is placed.
        int dotCounter = Mathf.RoundToInt(distance / PREVIEW_DOTS_GAP);
        float percInc = (float)1 / dotCounter;
        for (float i = 0; i < 1; i += percInc)
        {
            float x, y;
            x = dots[start].x + i * (dots[end].x - dots[start].x);
            y = dots[start].y + i * (dots[end].y - dots[start].y);

            // Positions past the fifteenth dot are computed but not shown.
            if (index < MAX_PREVIEW_DOTS)
            {
                var go = dotsPool[index];
                go.transform.position = new Vector2(x, y);
                go.SetActive(true);
                index++;
            }
        }
    }

    public void TryToSpawnNewBubble()
    {

        // The spent shot is hidden and returned to the free list before anything else happens.
        if (currentBubble)
        {
            currentBubble.gameObject.SetActive(false);
            inactiveBubbles.Add(currentBubble);
        }

        // The target is checked before moves, so reaching it on the last move still advances the
        // level.
        if (bubblesScore >= bubblesTarget)
        {
            StartNewGrid();
        }
        else if (bubblesMoves > 0)
        {
            SpawnNewBubble();
            SetMoves(--bubblesMoves);

            // Moves start at 15, so AddLine runs when moves drop to 12, 8, 4 and 0.
            if ((bubblesMoves % 4) == 0)
            {
                AddLine();
            }
        }
        else
        {
            // Clearing currentBubble stops Update from reading input; GameOver runs 1 s later.
            currentBubble = null;
            Invoke("GameOver", (float)1);
        }
    }


    public void AddBubble(BubblesGameBubble bullet, BubblesGameBubble collisionBubble = null)
    {
        // The initial value is a large upper bound. The variable holds a plain distance despite
        // its name.
        float minSqrDist = 10000;
        BubblesGameBubble closestBubble = null;

        if (collisionBubble != null)
        {
            // After hitting a grid bubble, the shot goes into the nearest empty cell around it.
            List<BubblesGameBubble> neighBubbles = BubbleEmptyNeighbors(collisionBubble);
            foreach (BubblesGameBubble bubble in neighBubbles)
            {
                float dist = Vector2.Distance(bubble.transform.position, bullet.transform.position);
                if (dist < minSqrDist)
                {
                    minSqrDist = dist;
                    closestBubble = bubble;
                }
            }
        }
        else
        {
            // With no collision bubble, the shot goes into the nearest hidden cell of row 0.
            for (int i = 0; i < COLUMNS; i++)
            {
                BubblesGameBubble bubble = gridBubbles[0][i];
                if (bubble.gameObject.activeInHierarchy) continue;
                float dist = Vector2.Distance(bubble.transform.position, bullet.transform.position);
                if (dist < minSqrDist)
                {
                    minSqrDist = dist;
                    closestBubble = bubble;
                }
            }
        }

        // If no empty cell is found, the shot is not placed, but the turn still continues below.
        if (closestBubble)
        {
            closestBubble.SetBubbleType(bullet.type);
            closestBubble.gameObject.SetActive(true);
            
            CheckMatchesForBall(closestBubble);
        }
        TryToSpawnNewBubble();
    }

    /// <summary>
    /// Returns the empty cells around a bubble. Left, right, up and down are always checked. Even
    /// columns add the two diagonals in row + 1, and odd columns add the two diagonals in row − 1.
    /// For example, (row 2, column 4) also checks (3, 3) and (3, 5).
    /// </summary>
    List<BubblesGameBubble> BubbleEmptyNeighbors(BubblesGameBubble bubble)
    {
        List<BubblesGameBubble> neighbors = new List<BubblesGameBubble>();

        if (bubble.column + 1 < COLUMNS)
        {
            if (!gridBubbles[bubble.row][bubble.column + 1].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row][bubble.column + 1]);
            }
        }
        if (bubble.column - 1 >= 0)
        {
            if (!gridBubbles[bubble.row][bubble.column - 1].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row][bubble.column - 1]);
            }
        }
        if (bubble.row - 1 >= 0)
        {
            if (!gridBubbles[bubble.row - 1][bubble.column].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row - 1][bubble.column]);
            }
        }
        if (bubble.row + 1 < ROWS)
        {
            if (!gridBubbles[bubble.row + 1][bubble.column].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row + 1][bubble.column]);
            }
        }

        if ((bubble.column % 2) == 0)
        {
            if (bubble.row + 1 < ROWS && bubble.column - 1 >= 0)
            {
                if (!gridBubbles[bubble.row + 1][bubble.column - 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row + 1][bubble.column - 1]);
                }
            }
            if (bubble.row + 1 < ROWS && bubble.column + 1 < COLUMNS)
            {
                if (!gridBubbles[bubble.row + 1][bubble.column + 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row + 1][bubble.column + 1]);
                }
            }
        }
        else
        {
            if (bubble.row - 1 >= 0 && bubble.column - 1 >= 0)
            {
                if (!gridBubbles[bubble.row - 1][bubble.column - 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row - 1][bubble.column - 1]);
                }
            }
            if (bubble.row - 1 >= 0 && bubble.column + 1 < COLUMNS)
            {
                if (!gridBubbles[bubble.row - 1][bubble.column + 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row - 1][bubble.column + 1]);
                }
            }
        }

        return neighbors;
    }

    public void CheckMatchesForBall(BubblesGameBubble ball)
    {
        // Visited flags are reset on every cell so a cell cleared in an earlier check can be
        // matched again.
        matchList.Clear();
        for (int i = 0; i < ROWS; i++)
        {
            for (int j = 0; j < COLUMNS; j++)
            {
                gridBubbles[i][j].visited = false;
            }
        }

        List<BubblesGameBubble> matches = GetMatches(ball);
        matchList.AddRange(matches);
        // Flood fill. Each pass scans matchList backwards from the count at the pass start.
        // Unvisited entries are expanded, and any new ones appended at the end are handled in the
        // next pass. The loop stops on a pass with nothing left unvisited.
        while (true)
        {
            bool done = true;
            for (int i = matchList.Count - 1; i >= 0; i--)
            {
                BubblesGameBubble newMatch = matchList[i];
                if (!newMatch.visited)
                {
                    AddMatches(GetMatches(newMatch));
                    done = false;
                }

            }
            if (done)
            {
                // A cluster needs three or more bubbles, counting the placed ball, to be cleared.
                if (matchList.Count > 2)
                {
                    int counter = 0;
                    foreach (BubblesGameBubble bubble in matchList)
                    {
                        counter++;
                        bubble.gameObject.SetActive(false);
                    }

                    CheckForDisconnected();
                    for (int i = 0; i < ROWS; i++)
                    {
                        foreach (BubblesGameBubble bubble in gridBubbles[i])
                        {
                            if (!bubble.connected && bubble.gameObject.activeSelf)
                            {
                                counter++;
                                bubble.gameObject.SetActive(false);
                            }
                        }
                    }
                    // Example: 3 matched bubbles plus 2 dropped ones gives 5 × 5 = 25 points.
                    SetScore(bubblesScore + counter * 5);

                }
                return;
            }

        }
    }

    void AddLine()
    {

        bool limited = false;
        // Checks only rows 8 and 7 (k = 9 and 8). Any filled cell there blocks the shift, and row
        // 0 is then left untouched.
        for (int k = ROWS - 1; k - 1 > 6 && !limited; k--)
        {
            for (int j = 0; j < COLUMNS; j++)
            {
                if (gridBubbles[k - 1][j].gameObject.activeInHierarchy)
                {
                    Debug.Log("LIMITED AT ROW: " + k);
                    limited = true;
                    break;
                }
            }
        }
        // The copy runs bottom-up so each row is read before it is overwritten. Row 9's old
        // contents are replaced by row 8's.
        for (int k = ROWS - 1; k > 0 && !limited; k--)
        {
            for (int j = 0; j < COLUMNS && !limited; j++)
            {
                // This local shadows the currentBubble field, so the shot bubble is not changed
                // here.
                BubblesGameBubble currentBubble = gridBubbles[k][j];
                BubblesGameBubble previousBubble = gridBubbles[k - 1][j];

                currentBubble.SetBubbleType(previousBubble.GetBubbleType());
                currentBubble.gameObject.SetActive(previousBubble.gameObject.activeInHierarchy);
            }
        }
        if (!limited)
        {
            for (int i = 0; i < COLUMNS; i++)
            {
                // Row 0 is reinitialized at its own coordinates after its contents have been
                // copied into row 1.
                gridBubbles[0][i].InitializeBubble(this, i, 0);
            }
        }
    }

    /// <summary>
    /// Same cell pattern as BubbleEmptyNeighbors, but it returns filled cells. The relation is
    /// symmetric: even (2, 4) lists (3, 5), and odd (3, 5) lists (2, 4).
    /// </summary>
    List<BubblesGameBubble> BubbleActiveNeighbors(BubblesGameBubble bubble)
    {
        List<BubblesGameBubble> neighbors = new List<BubblesGameBubble>();

        if (bubble.column + 1 < COLUMNS)
        {
            if (gridBubbles[bubble.row][bubble.column + 1].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row][bubble.column + 1]);
            }
        }
        if (bubble.column - 1 >= 0)
        {
            if (gridBubbles[bubble.row][bubble.column - 1].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row][bubble.column - 1]);
            }
        }
        if (bubble.row - 1 >= 0)
        {
            if (gridBubbles[bubble.row - 1][bubble.column].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row - 1][bubble.column]);
            }
        }
        if (bubble.row + 1 < ROWS)
        {
            if (gridBubbles[bubble.row + 1][bubble.column].gameObject.activeSelf)
            {
                neighbors.Add(gridBubbles[bubble.row + 1][bubble.column]);
            }
        }

        if ((bubble.column % 2) == 0)
        {
            if (bubble.row + 1 < ROWS && bubble.column - 1 >= 0)
            {
                if (gridBubbles[bubble.row + 1][bubble.column - 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row + 1][bubble.column - 1]);
                }
            }
            if (bubble.row + 1 < ROWS && bubble.column + 1 < COLUMNS)
            {
                if (gridBubbles[bubble.row + 1][bubble.column + 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row + 1][bubble.column + 1]);
                }
            }
        }
        else
        {
            if (bubble.row - 1 >= 0 && bubble.column - 1 >= 0)
            {
                if (gridBubbles[bubble.row - 1][bubble.column - 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row - 1][bubble.column - 1]);
                }
            }
            if (bubble.row - 1 >= 0 && bubble.column + 1 < COLUMNS)
            {
                if (gridBubbles[bubble.row - 1][bubble.column + 1].gameObject.activeSelf)
                {
                    neighbors.Add(gridBubbles[bubble.row - 1][bubble.column + 1]);
                }
            }
        }

        return neighbors;
    }

    /// <summary>
    /// Marks the ball visited and returns it together with its same-type filled neighbours, one
    /// step out only. CheckMatchesForBall repeats this to reach the whole cluster.
    /// </summary>
    List<BubblesGameBubble> GetMatches(BubblesGameBubble ball)
    {
        ball.visited = true;
        List<BubblesGameBubble> matches = new List<BubblesGameBubble>();

        matches.Add(ball);
        List<BubblesGameBubble> neighbors = BubbleActiveNeighbors(ball);
        foreach (BubblesGameBubble neigh in neighbors)
        {
            if (neigh.type == ball.type)
            {
                matches.Add(neigh);
            }
        }

        return matches;
    }

    void AddMatches(List<BubblesGameBubble> matches)
    {
        foreach (BubblesGameBubble bubble in matches)
        {
            // Skips bubbles already in the list so each appears once.
            if (!matchList.Contains(bubble))
            {
                matchList.Add(bubble);
            }
        }
    }

    void CheckForDisconnected()
    {
        foreach (List<BubblesGameBubble> row in gridBubbles)
        {
            foreach (BubblesGameBubble bubble in row)
            {
                bubble.connected = false;
            }
        }
        // Every filled bubble reachable from a filled row-0 bubble through filled neighbours
        // becomes connected. Bubbles left unconnected are the ones CheckMatchesForBall drops.
        foreach (BubblesGameBubble bubble in gridBubbles[0])
        {
            if (bubble.gameObject.activeSelf)
            {
                Connect(bubble);
            }
        }

        // Top-down pass: a filled bubble touching a connected neighbour is marked connected, and
        // so are its filled neighbours.
        for (int i = 1; i < ROWS; i++)
        {
            foreach (BubblesGameBubble bubble in gridBubbles[i])
            {
                if (bubble.gameObject.activeSelf)
                {
                    List<BubblesGameBubble> neigh = BubbleActiveNeighbors(bubble);
                    bool found = false;
                    foreach (BubblesGameBubble bub in neigh)
                    {
                        if (bub.connected)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        bubble.connected = true;

                        foreach (BubblesGameBubble bub in neigh)
                        {
                            if (bub.gameObject.activeSelf)
                            {
                                bub.connected = true;
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Recursive depth-first fill. The connected check stops revisits, so the depth is bounded by
    /// the 90 cells.
    /// </summary>
    void Connect(BubblesGameBubble bubble)
    {
        bubble.connected = true;
        foreach (BubblesGameBubble neigh in BubbleActiveNeighbors(bubble))
        {
            if (!neigh.connected)
            {
                Connect(neigh);
            }
        }
    }

    public void GameOver()
    {
        isRunning = false;
        // The base score receives the level reached, not the points.
        score = bubblesLevel;
        OpenGameOverScreen();
    }

    public override void Restart()
    {
        RemoveMiniGameCompleteScreen();
        StartNewGame();
    }
}

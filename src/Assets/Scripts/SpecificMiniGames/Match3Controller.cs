using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* So Basically this is the same as Bejeweled, you just get points for Clearing blocks (10 points) and level up when you reach a certain score. *PERFECT MATCHES ONCE AGAIN CALCULATE MOVES LEFT AS SCORE (times 50) . You can use these special blocks in any way
 * - Stars can be made with 4 matches and when 2 stars collide, the entire board is cleared (in addition to the blocks cleared through the collision of the stars)
 * - If a star collides with any other special block, then all the blocks of that same color on the board will be activated as the same special block and cleared as such.
 * - If a star collides with another blocks, clears the entire board with that same color.
 * - If a star gets any other color match ups, then it also gets cleared (but doesn't activate any special actions)
*/

public class Match3Controller : MiniGameController {

    [SerializeField] private AudioSource comboAS = null, levelAS = null;
    [SerializeField] private AudioClip comboclip1 = null, comboclip2 = null, comboclip3 = null, lineClip = null, bombClip = null, combinationClip = null, starClip = null;
    [SerializeField] private Transform piecePool = null, worldTransform = null;
    [SerializeField] private TextMeshProUGUI levelText = null, targetText = null, instText = null;
    [SerializeField] private TextMeshPro movesCountText = null;
    [SerializeField] private RectTransform meterMask = null;

    [SerializeField] private Transform matchParticlesPool = null, bomb3ParticlesPool = null, bomb4ParticlesPool = null, vertParticlesPool = null, horiParticlesPool = null, starParticlesPool = null;
    [SerializeField] private ParticleSystem levelUpPS = null;
    [SerializeField] private GameObject[] levelPSHolder = null;
    private Match3Piece[] pieces;
    private Match3Piece[,] tiles;
    private AudioSource[] extraAS;

    private int match3Score = 0, match3Target = 0, movesLeft = 0, level = 0, comboCounter = 0;
    /// <summary>
    /// The board is 7x7. Each level's target starts at 500 and rises by 150.
    /// </summary>
    private const int xSize = 7, ySize = 7, pieceDestroyedReward = 10, startingTarget = 500, targetIncrementer = 150, stdMovesLeft = 15;
    private const float xOffset = 0.15f, yOffset = 0.14f;

    private bool isRunning = false, isRestarting = false, hasToNullSearch = false, animatingExplosions = false;
    private int updatingPositionCounter = 0;
    private Match3Piece[] recentlyMovedPiece = new Match3Piece[2];

    private Match3Piece currentlySelected;

    private float xOffsetWithSize, yOffsetWithSize, initialMeterMaskWidth;
    private float aspPerc = 1f;

    private void Start() {
        StartMinigame("Match3", 2);
        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);

        pieces = piecePool.GetComponentsInChildren<Match3Piece>();

        // The spacing comes from the first piece's sprite, so all pieces must share one size.
        xOffsetWithSize = xOffset + pieces[0].GetSpriteRenderer().bounds.size.x;
        yOffsetWithSize = yOffset + pieces[0].GetSpriteRenderer().bounds.size.y;

        instText.gameObject.SetActive(true);

        float wideAspect = .6f;
        float hAspect = (float)Screen.width / Screen.height;

        // Screens narrower than 0.6 width/height shrink the world. For example, 1080x2160 gives
        // 0.5 / 0.6 ≈ 0.83.
        if (hAspect < wideAspect) {
            aspPerc = hAspect / wideAspect;
            worldTransform.localScale *= aspPerc;
        }

        initialMeterMaskWidth = meterMask.sizeDelta.x;

        for (int i = 0; i < pieces.Length; i++) {
            pieces[i].SetMC(this);
        }

        extraAS = transform.GetChild(0).GetComponents<AudioSource>();
        Debug.Log("asd: " + extraAS.Length);

    }

    private void Update() {
        if (!isRestarting) {
            if (!isRunning) {
                if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy && Input.GetButtonDown("Fire1")) {
                    StartGame();
                }
            } else {
                // A counter of 0 means every piece that was moving has settled. Setting it to -1
                // makes this block run once per settle, and SwapPieces only accepts a swap while
                // the counter is below 0.
                if (updatingPositionCounter == 0) {
                    updatingPositionCounter = -1;
                    int count1 = 0;
                    if (recentlyMovedPiece[0] != null && recentlyMovedPiece[0].IsInPlay()) {
                        count1 += recentlyMovedPiece[0].ClearAllMatches();
                        recentlyMovedPiece[0] = null;
                    }
                    if (recentlyMovedPiece[1] != null && recentlyMovedPiece[1].IsInPlay()) {
                        count1 += recentlyMovedPiece[1].ClearAllMatches();
                        recentlyMovedPiece[1] = null;
                    }
                    // The whole board is scanned only when the swapped pieces cleared nothing.
                    // This also covers settles after a refill, where recentlyMovedPiece is already
                    // empty, so cascades get found.
                    if (count1 <= 0) {

                        for (int i = 0; i < xSize; i++) {
                            for (int j = 0; j < ySize; j++) {
                                if (tiles[i, j] != null && tiles[i, j].IsInPlay()) {
                                    tiles[i, j].GetComponent<Match3Piece>().ClearAllMatches();
                                }
                            }
                        }
                    }
                    // A pending refill comes before the win and lose checks, so the score is
                    // judged only after cascades and refills have ended.
                    if (hasToNullSearch) {
                        StartCoroutine(NullSearch());
                    } else {
                        if (movesLeft < 1 && match3Score < match3Target) {
                            GameOver();
                        } else if (match3Score >= match3Target) {
                            // Leftover moves are banked into the overall score only, not the level
                            // meter. For example, 3 moves left adds 150.
                            if (movesLeft > 0) {
                                SetScore(score + movesLeft * 50);
                            }
                            NewLevel();
                        }
                    }

                }
            }
        }
    }

    // Starts the game by filling in the board and playing the main music (adds extra designated music clips if they exist)
    private void StartGame() {
        SetCurrentLevel(1);
        SetCurrentTargetScore(0, startingTarget);
        SetScore(0);
        SetCones(0);
        SetMovesLeft(stdMovesLeft);
        instText.gameObject.SetActive(false);
        // The board array is rebuilt from scratch each time a game starts.
        FillInBoard();
        isRunning = true;

        SetLevelPSHolder();
    }

    // Plays a new Level. Updates the level number and the level up text per level
    private void NewLevel() {
        levelUpPS.Play();
        levelAS.Play();
        SetCurrentLevel(level + 1);

        // Level has already been raised at this point, so reaching level 2 gives 4 cones and any
        // level from 5 up gives the cap of 10.
        int coneReward = level * 2;
        if (coneReward > 10) {
            coneReward = 10;
        }

        SetCones(iceCreamCones + coneReward);
        // The meter restarts at 0 and each target is 150 above the last: 500, then 650, then 800.
        SetCurrentTargetScore(0, match3Target + targetIncrementer);
        SetMovesLeft(stdMovesLeft);
        SetLevelPSHolder();
    }

    private void SetLevelPSHolder()
    {
        for (int i = 0; i < levelPSHolder.Length; ++i)
        {
            levelPSHolder[i].SetActive(false);
        }
        // This needs at least five holders and a level of at least 1. Levels 1 to 4 use index
        // level - 1, and every later level shares index 4.
        if (level >= 5)
        {
            levelPSHolder[4].SetActive(true);
            return;
        }
        levelPSHolder[level - 1].SetActive(true);
    }

    // Sets the Current Level to be display on the texts and updates the value
    private void SetCurrentLevel(int l) {
        level = l;
        levelText.text = "Level\n" + level;
    }

    //Sets the score and target to be reached to the current ones
    private void SetCurrentTargetScore(int s, int t) {
        match3Score = s;
        match3Target = t;
        targetText.text = match3Score + " / " + match3Target;
        Vector2 temp = meterMask.sizeDelta;
        // The mask width is progress times full width. For example, 250 / 500 gives half width.
        // The target must be above 0.
        temp.x = (float)match3Score / match3Target * initialMeterMaskWidth;
        meterMask.sizeDelta = temp;
    }

    //Sets the moves left for the game, updating the value
    private void SetMovesLeft(int m) {
        movesLeft = m;
        movesCountText.text = m.ToString();
    }

    #region Playing Unique Sound Clips
    //All 3 only exist as temporaries (the specifics are just for easy readibility). If an individual clip failed to load from the inspector (which really shouldn't happen) then a standard one plays instead
    private void PlayCombinationClip() {
        if (combinationClip) {
            AudioSource temp = GetAvailableExtraAS();
            temp.pitch = 1;
            temp.clip = combinationClip;
            temp.Play();
        }
    }
    private void PlayStarClip() {
        if (starClip) {
            AudioSource temp = GetAvailableExtraAS();
            temp.pitch = 1;
            temp.clip = starClip;
            temp.Play();
        }
    }
    private void PlayLineClip() {
        if (lineClip) {
            AudioSource temp = GetAvailableExtraAS();
            temp.pitch = 1;
            temp.clip = lineClip;
            temp.Play();
        }
    }
    private void PlayBombClip() {
        if (bombClip) {
            AudioSource temp = GetAvailableExtraAS();
            temp.pitch = 1;
            temp.clip = bombClip;
            temp.Play();
        }
    }
    #endregion

    #region Dealing with individual Special Cases
    //In this case "ver" and "hor" doesn't mean "Vertical" and "horizontal", but rather, "Vertical Line" and "Horizontal Line" (basically a Star switched with a Line Match4 piece where the effect is to cleat the entire row or column that Piece is on).


    //Star & Line combination method.
    //Clears all pieces affected by the Line when the star collides with it
    private void DealWithSingleBombStarHor(int x, int y) {
        PlayCombinationClip();
        for (int i = 0; i < xSize; i++) {
            // Rows y - 1 to y + 1 are clamped to the board, and every column in them is cleared. x
            // is not read.
            for (int j = y - 1; j <= y + 1; j++) {
                if (j >= 0 && j < ySize) {
                    ActivateHoriParticle(j, tiles[i, j].transform.position.y);
                    if (tiles[i, j] != null && tiles[i, j].IsInPlay()) {
                        tiles[i, j].SetOutOfPlay(true);
                    }
                }
            }
        }
    }

    //Star & Line combination method.
    //Clears all pieces affected by the Line when the star collides with it
    private void DealWithSingleBombStarVer(int x, int y) {
        PlayCombinationClip();
        for (int i = 0; i < ySize; i++) {
            // Columns x - 1 to x + 1 are clamped to the board, and every row in them is cleared. y
            // is not read.
            for (int j = x - 1; j <= x + 1; j++) {
                if (j >= 0 && j < xSize) {
                    ActivateVertParticle(j, tiles[j, i].transform.position.x);
                    if (tiles[j, i] != null && tiles[j, i].IsInPlay()) {
                        tiles[j, i].SetOutOfPlay(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A forceColor of -99 means no forced color. In that case targPiece must be set. With a forced
    /// color, targPiece may be null.
    /// </summary>
    private void DealWithStar(Match3Piece starPiece, Match3Piece targPiece, int forceColor = -99) {
        
        PlayStarClip();

        //For the case of forceColour only, happens when the Star Piece runs a regular search afterwards (again, only applies for stars).
        //All pieces with this element are removed, highlighting the meaning behind the name (a star has to match)
        if (forceColor != -99) {
            for (int i = 0; i < xSize; i++) {
                for (int j = 0; j < ySize; j++) {
                    if (tiles[i, j] != null && tiles[i, j].IsInPlay() && tiles[i, j].pieceColor == forceColor) {
                        tiles[i, j].SetOutOfPlay(true);
                    }
                }
            }
        } else {
            //Once again, with the aesthetics
            ActivateStarParticle(tiles[starPiece.column, starPiece.row].transform.position.x, tiles[starPiece.column, starPiece.row].transform.position.y);

            // The pair counts as star on star when both share a pieceColor, and then every in-play
            // piece is cleared.
            bool alsoStar = targPiece.pieceColor == starPiece.pieceColor;

            //If it's an actual star combo (potentially other color), then we have this twinkle effect for aesthetics as well
            if (alsoStar) {
                ActivateStarParticle(tiles[targPiece.column, targPiece.row].transform.position.x, tiles[targPiece.column, targPiece.row].transform.position.y);
            }

            bool onlyColor = targPiece.IsSpecialPieceButNotStar();

            for (int i = 0; i < xSize; i++) {
                for (int j = 0; j < ySize; j++) {
                    if (tiles[i, j] != null && tiles[i, j].IsInPlay()) {
                        if (alsoStar) {
                            tiles[i, j].SetOutOfPlay(true);
                        } else {
                            if (tiles[i, j].pieceColor == targPiece.pieceColor) {
                                // Same-colored normal pieces take the special's sprite before
                                // clearing, so they look like copies of it. Pieces that are
                                // already special keep their own sprite.
                                if (onlyColor && !tiles[i, j].IsSpecialPieceButNotStar()) {
                                    tiles[i, j].sr.sprite = targPiece.sr.sprite;
                                }
                                tiles[i, j].SetOutOfPlay(true);
                            }
                        }
                    }
                }
            }
        }

        // The star itself is cleared last, whichever branch ran.
        starPiece.SetOutOfPlay(true);

        //Whatever the aftermath of all this, we need to check for completed Match3 matches (or for the contiguity of null values) after all this.
        hasToNullSearch = true;

    }

    //Clears all pieces in a 5x5 square around its focus.
    //Note that the logic for this is that Bombs can have *two* different kinds of positions at the same time: they can be a part of a Match4 either vertically or horizontally.
    //Therefore how, when BombCom collides, the logic is essentially the same horizontal and vertically (just that the Particle coordinates are switched).
    private void DealWithBombCombo(int x, int y) {
        PlayBombClip();
        // The range runs from -2 to +2 around the center and is clamped at the edges. A center at
        // (0, 0) clears only 3x3 = 9 cells, while an inner center clears 25.
        for (int i = x - 2; i <= x + 2; i++) {
            for (int j = y - 2; j <= y + 2; j++) {
                if (i >= 0 && i < xSize && j >= 0 && j < ySize) {
                    if (tiles[i, j] != null && tiles[i, j].IsInPlay()) {
                        tiles[i, j].SetOutOfPlay(true);
                    }
                }
            }
        }
    }
    #endregion

    #region Filling up the Board
    //Returns any Match3Piece that hasn't been used. Note that this needs to have at least one instance of everything (set in pretties in srs)
    private Match3Piece GetUnusedPiece() {
        // Picks random pool slots, up to 1000 tries, for a piece that is not in play, not active
        // and not moving. The pool must hold more than the 49 board cells, or the result falls
        // back to pieces[0] whatever its state.
        int count = 0;
        do {
            int index = Random.Range(0, pieces.Length);
            if (!pieces[index].IsInPlay() && !pieces[index].gameObject.activeInHierarchy && !pieces[index].hasToUpdatePosition) {
                return pieces[index];
            }
            count++;
        } while (count < 1000);
        //THEORETICALLY THIS SHOULD NEVER HAPPEN
        return pieces[0];
    }
    
    //Fills in the board full of newly generated Match3Pieces Objects
    private void FillInBoard() {
        tiles = new Match3Piece[xSize, ySize];
        for (int i = 0; i < xSize; i++) {
            for (int j = 0; j < ySize; j++) {
                Match3Piece temp = GetUnusedPiece();
                // The columns are filled left to right and bottom to top, so the left and lower
                // neighbours already exist. -1 stands in for a neighbour past the edge.
                int left = -1, bottom = -1;
                if (i - 1 >= 0) {
                    left = tiles[i - 1, j].pieceColor;
                }
                if (j - 1 >= 0) {
                    bottom = tiles[i, j - 1].pieceColor;
                }
                temp.SetInPlay(i, j);
                temp.RandomizeType(left, bottom);
                temp.transform.localPosition = new Vector3(xOffsetWithSize * i, yOffsetWithSize * j);
                tiles[i, j] = temp;
            }
        }
        // The pool is shifted by half the board's scaled span so the grid is centered, then raised
        // by a fixed vertical offset.
        Vector3 temppos = new Vector3(xOffsetWithSize * (xSize - 1) * aspPerc, yOffsetWithSize * (ySize - 1) * aspPerc);
        temppos.x *= -.5f;
        temppos.y *= -.5f;
        temppos.y += 0.403f;
        piecePool.transform.position = temppos;
    }
    #endregion

    #region Functions called by the each Piece Object when specific actions are taken
    //Uses Special Piece at specific location. Nothing to note from here
    public void UseSpecialPieceAt(int x, int y, int type) {
        // Type 1 clears row y, type 2 clears column x, and type 3 clears the surrounding 3x3. In
        // all three, the cell at (x, y) is skipped.
        if (type == 1) {
            PlayLineClip();
            ActivateHoriParticle(y, tiles[x, y].transform.position.y);
            for (int columns = 0; columns < xSize; columns++) {
                if (x != columns) {
                    tiles[columns, y].SetOutOfPlay(true);
                }
            }
        } else if (type == 2) {
            PlayLineClip();
            ActivateVertParticle(x, tiles[x, y].transform.position.x);
            for (int row = 0; row < ySize; row++) {
                if (y != row) {
                    tiles[x, row].SetOutOfPlay(true);
                }
            }
        } else if (type == 3) {
            PlayBombClip();
            ActivateBomb3Particle(tiles[x, y].transform.position.x, tiles[x, y].transform.position.y);
            for (int i = x - 1; i <= x + 1; i++) {
                for (int j = y - 1; j <= y + 1; j++) {
                    if (i >= 0 && i < xSize && j >= 0 && j < ySize) {
                        if (i != x || j != y) {
                            if (tiles[i, j] != null) {
                                tiles[i, j].SetOutOfPlay(true);
                            }
                        }
                    }
                }
            }
        }
    }

    //Does the actual swapping, using the position of the 2 pieces.
    public void SwapPieces(Match3Piece p1, Match3Piece p2) {
        if(updatingPositionCounter < 0 && movesLeft > 0 && !animatingExplosions) {
            comboCounter = 0;
            // The move is spent before the outcome is known, so a swap that makes no match still
            // costs one move.
            SetMovesLeft(movesLeft - 1);
            if (currentlySelected != null) {
                currentlySelected.DeselectPiece();
                currentlySelected = null;
            }
            int p1column = p1.column, p1row = p1.row;
            p1.column = p2.column;
            p1.row = p2.row;
            p2.column = p1column;
            p2.row = p1row;
            // Row and column are exchanged before the tiles array is rewritten, so each piece
            // lands in the other's old cell.
            tiles[p1.column, p1.row] = p1;
            tiles[p2.column, p2.row] = p2;

            Vector3 p1Position = p1.transform.localPosition;
            p1.SetNewPosition(p2.transform.localPosition);
            p2.SetNewPosition(p1Position);

            // Both are reset first, so pieces from an earlier swap are never rechecked after a
            // special or star swap.
            recentlyMovedPiece[0] = null;
            recentlyMovedPiece[1] = null;

            // Two non-star specials with no bomb between them are just both cleared. A bomb paired
            // with a line clears a three-wide band through p1's new cell. Two bombs clear a 5x5
            // area around p1.
            if (p1.IsSpecialPieceButNotStar() && p2.IsSpecialPieceButNotStar()) {
                if (!p1.IsBom() && !p2.IsBom()) {
                    p1.SetOutOfPlay(true);
                    p2.SetOutOfPlay(true);
                } else {
                    p1.SetAppliedEffect();
                    p2.SetAppliedEffect();
                    if (p1.IsBom() && !p2.IsBom()) {
                        if (p2.IsVer()) {
                            DealWithSingleBombStarVer(p1.column, p1.row);
                        }else if (p2.IsHor()) {
                            DealWithSingleBombStarHor(p1.column, p1.row);
                        }
                    }else if (!p1.IsBom() && p2.IsBom()) {
                        if (p1.IsVer()) {
                            DealWithSingleBombStarVer(p1.column, p1.row);
                        }else if (p1.IsHor()) {
                            DealWithSingleBombStarHor(p1.column, p1.row);
                        }
                    }else if (p1.IsBom() && p2.IsBom()) {
                        ActivateBomb4Particle(tiles[p2.column, p2.row].transform.position.x, tiles[p2.column, p2.row].transform.position.y);
                        DealWithBombCombo(p1.column, p1.row);
                    }
                }
                hasToNullSearch = true;
            } else {
                if (p1.IsStar()) {
                    DealWithStar(p1, p2);
                }else if (p2.IsStar()) {
                    DealWithStar(p2, p1);
                }else {
                    // Only ordinary swaps are stored here. Update checks these two for matches
                    // once the movement settles.
                    recentlyMovedPiece[0] = p1;
                    recentlyMovedPiece[1] = p2;
                }
            }
        }
    }

    //Shifts down all the pieces in a column
    private void ShiftTilesDown(int piecePosX, int piecePosY) {
        // Pulls down the nearest in-play piece above the gap, one piece per call. NullSearch calls
        // this for rows in rising order, so every gap fills from the bottom up.
        for (int j = piecePosY + 1; j < ySize; j++) {
            if (tiles[piecePosX, j] != null && tiles[piecePosX, j].IsInPlay()) {
                tiles[piecePosX, piecePosY] = tiles[piecePosX, j];
                tiles[piecePosX, piecePosY].row = piecePosY;
                tiles[piecePosX, piecePosY].SetNewPosition(new Vector3(xOffsetWithSize * piecePosX, yOffsetWithSize * tiles[piecePosX, piecePosY].row));

                tiles[piecePosX, j] = null;
                break;
            }
        }
    }

    //Triggers the NullSearch
    public void TriggerNullSearch(GameObject triggeringGameObject) {
        hasToNullSearch = true;
    }

    //Removes all empty tiles and creates new ones, then clearing them all on the click the user is allowed to make for the Match3
    //Coroutine for the alpha animation
    private IEnumerator NullSearch() {
        // Counts the cascades since the last swap. The first one plays clip 1, the second clip 2,
        // and every later one clip 3.
        comboCounter++;
        animatingExplosions = true;
        for (int i = 0; i < xSize; i++) {
            for (int j = 0; j < ySize; j++) {
                // Out-of-play pieces are removed from the grid here. After this loop, every
                // non-null tile is in play.
                if (tiles[i, j] != null && !tiles[i, j].IsInPlay()) {
                    tiles[i, j].StartBurst();
                    tiles[i, j] = null;
                }
            }
        }
        if (comboCounter > 2) {
            comboAS.clip = comboclip3;
        }else if (comboCounter > 1) {
            comboAS.clip = comboclip2;
        }else {
            comboAS.clip = comboclip1;
        }
        comboAS.Play();
        // Gives the bursts time to play before anything shifts. While animatingExplosions is set,
        // swaps are refused.
        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < xSize; i++) {
            for (int j = 0; j < ySize; j++) {
                if (tiles[i, j] == null) {
                    ShiftTilesDown(i, j);
                }
            }
        }
        TryToCreateNewPieces();
        animatingExplosions = false;
    }

    //Itenrates per column (to prevent negative values above a tile) and makes a new piece with a value slightly above the board for each null value
    private void TryToCreateNewPieces() {
        int count = 0;
        for (int i = 0; i < xSize; i++) {
            count = 0;
            for (int j = 0; j < ySize; j++) {
                if (tiles[i, j] == null) {
                    Match3Piece temp = GetUnusedPiece();
                    temp.SetInPlay(i, j);
                    temp.RandomizeType(-1, -1);
                    // Count stacks the new pieces in a column above the board, so they fall in
                    // order. The first starts at row 7, the next at row 8.
                    temp.transform.localPosition = new Vector3(xOffsetWithSize * i, yOffsetWithSize * (ySize + count));
                    temp.SetNewPosition(new Vector3(xOffsetWithSize * i, yOffsetWithSize * j));
                    tiles[i, j] = temp;
                    ++count;
                    // Every refilled cell adds 10 to both the overall score and the level meter.
                    // For example, a three-match refills 3 cells for 30.
                    SetScore(score + pieceDestroyedReward);
                    SetCurrentTargetScore(match3Score + pieceDestroyedReward, match3Target);
                }
            }
        }
        // This clears the refill flag, and the next settle in Update runs the match scan again.
        hasToNullSearch = false;
    }

    #endregion

    //Used to update the updatingPositionCounter, -1 means it really isn't updating any
    public void IncreaseUpdatingPositionCounter() {
        // -1 means idle. It is raised to 0 first so the first piece that starts moving makes the
        // count 1.
        if (updatingPositionCounter == -1) {
            updatingPositionCounter = 0;
        }
        updatingPositionCounter++;
    }
    public void DecreaseUpdatingPositionCounter() {
        updatingPositionCounter--;
    }
    public void NullifyCurrentlySelected() {
        if (currentlySelected) {
            currentlySelected = null;
        }
    }

    //Setters for currently selected Piece, was hopeing to do this more elegantly from the Object
    public bool SetCurrentlySelected(Match3Piece newlySelected) {
        // Returns false when the second click was handled as a swap or a reselection. Returns true
        // only when the piece is stored as the new selection.
        if (currentlySelected != null && currentlySelected != newlySelected) {
            if (currentlySelected.GetAllAdjacentPieces().Contains(newlySelected.gameObject)) {
                SwapPieces(currentlySelected, newlySelected);
            }else {
                currentlySelected.DeselectPiece();
                newlySelected.SelectPiece();
            }
            return false;
        }
        currentlySelected = newlySelected;
        return true;
    }

    //If no clicks can be made
    public bool IsClickable() {
        return !isRestarting && isRunning && movesLeft > 0;
    }

    //There is no more moves left, and therefore the game has run it's course. 
    public void GameOver() {

        //Since stars only burst when sparked (similarly to bombs), there is a chance that it may run out of moves right when the final move was from a collision. Therefore we need to burst any stars left
        if (ExplodeRemainingSpecials()) {
            hasToNullSearch = true;
            updatingPositionCounter = 0;
        } else {

            //Stops all logical updates and opens the Game Over Screen
            isRunning = false;
            OpenKeepPlayingScreen();
        }
    }

    //CALLED ONLY IN GAMEOVER TO BURST ANY LEFTOVER STARS ON THE SCREEN. Similar logic to DealWithStar's Start
    private bool ExplodeRemainingSpecials() {
        bool ran = false;
        for (int i = 0; i < xSize; i++) {
            for (int j = 0; j < ySize; j++) {
                if (tiles[i, j] != null && tiles[i, j].IsInPlay()) {
                    if (tiles[i, j].IsSpecialPieceButNotStar()) {
                        tiles[i, j].GetComponent<Match3Piece>().SetOutOfPlay(true);
                        ran = true;
                    } else if (tiles[i, j].IsStar()) {
                        // Random.Range with int bounds excludes the top, so the forced color is 0
                        // to 4.
                        int forceColor = Random.Range(0, 5);
                        DealWithStar(tiles[i, j], null, forceColor);
                        ran = true;
                    }
                }
            }
        }
        return ran;
    }

    public override void KeepPlaying() {
        // Continuing restores a full 15 moves, while the level, score and board stay as they are.
        SetMovesLeft(stdMovesLeft);
        isRunning = true;
        base.KeepPlaying();
    }

    // <-- PARTICLE SYSTEM CALLING --> //
    //Simply turn on (and change the postiion of) the particle system corresponding to what animate is to play (remember, these particles just just the module for 20).
    //it should be noted that there is no pre-existing enclosure for bomb on bomb (the 4x4 area around it) or line particles other than the ones starts in Start
    #region Starting Particle systems
    public void ActivateMatch3Particle(float x, float y) {
        // Uses the first inactive child. When the whole pool is active, no effect is shown.
        for (int i = 0; i < matchParticlesPool.childCount; i++) {
            GameObject temp = matchParticlesPool.GetChild(i).gameObject;
            if (temp != null && !temp.activeInHierarchy) {
                temp.SetActive(true);
                temp.transform.position = new Vector2(x, y);
                break;
            }
        }
    }

    public void ActivateBomb3Particle(float x, float y) {
        for (int i = 0; i < bomb3ParticlesPool.childCount; i++) {
            GameObject temp = bomb3ParticlesPool.GetChild(i).gameObject;
            if (temp != null && !temp.activeInHierarchy) {
                temp.SetActive(true);
                temp.transform.position = new Vector2(x, y);
                break;
            }
        }
    }

    public void ActivateBomb4Particle(float x, float y) {
        for (int i = 0; i < bomb4ParticlesPool.childCount; i++) {
            GameObject temp = bomb4ParticlesPool.GetChild(i).gameObject;
            if (temp != null && !temp.activeInHierarchy) {
                temp.SetActive(true);
                temp.transform.position = new Vector2(x, y);
                break;
            }
        }
    }

    /// <summary>
    /// The pool has one child per row, so it needs at least ySize children. A row whose effect is
    /// already playing is not restarted.
    /// </summary>
    public void ActivateHoriParticle(int rowNum, float y) {
        GameObject temp = horiParticlesPool.GetChild(rowNum).gameObject;
        if (temp && !temp.activeInHierarchy) {
            temp.SetActive(true);
                temp.transform.position = new Vector2(0, y);
        }
    }
    
    public void ActivateStarParticle(float x, float y) {
        for (int i = 0; i < starParticlesPool.childCount; i++) {
            GameObject temp = starParticlesPool.GetChild(i).gameObject;
            if (temp != null && !temp.activeInHierarchy) {
                temp.SetActive(true);
                temp.transform.position = new Vector2(x, y);
                break;
            }
        }
    }

    /// <summary>
    /// The pool has one child per column, so it needs at least xSize children. A column whose
    /// effect is already playing is not restarted.
    /// </summary>
    public void ActivateVertParticle(int columnNum, float x) {
        GameObject temp = vertParticlesPool.GetChild(columnNum).gameObject;
        if (temp && !temp.activeInHierarchy) {
            temp.SetActive(true);
            temp.transform.position = new Vector2(x, 0);
        }
    }
    #endregion

    public override void Restart() {

        // The pieces are relinked to this controller before the board is rebuilt.
        for (int i = 0; i < pieces.Length; i++) {
            pieces[i].SetMC(this);
        }

        StartGame();
        base.Restart();
    }

    //Returns any AudioSource that isn't playing to be played. If there are none in the scene, we return the first one (not ideal, but just to not throw an error)
    private AudioSource GetAvailableExtraAS() {
        // When every source is busy, the first one is reused and its clip is cut off. At least one
        // source must exist.
        for (int i = 0; i < extraAS.Length; i++) {
            if (!extraAS[i].isPlaying) {
                return extraAS[i];
            }
        }
        return extraAS[0];
    }
}

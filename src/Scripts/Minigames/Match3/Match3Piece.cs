using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// One board cell. It glides to the target the controller gives it, is picked by click or swapped
/// by drag, finds its own lines of matching color by raycasting, and can turn into a row, column,
/// bomb or star piece.
/// </summary>
public class Match3Piece : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler
{
    private Match3Controller mc;
    private bool isInPlay = false;
    private bool selected = false;
    private bool dragging = false;
    private bool matchFound = false;
    private bool appliedEffect = false;
    private bool bursting = false;

    private float speed = 6f;
    private float burstTimer = 0f;
    private float timeToBurst = .15f;

    private Vector3 targPos;
    private Vector3 origScale;
    private Vector3 selectedScale;
    private Vector3 burstyScale;

    [SerializeField] private Sprite mulSprite;
    [SerializeField] private Sprite[] regSprites; //! First is red, then navy, then yellow, purple, and well last pink looking thing, orange, cyan
    [SerializeField] private Sprite[] horSprites; //! First is red, then navy, then yellow, purple, and well last pink looking thing, orange, cyan
    [SerializeField] private Sprite[] verSprites; //! First is red, then navy, then yellow, purple, and well last pink looking thing, orange, cyan
    [SerializeField] private Sprite[] bomSprites; //! First is red, then navy, then yellow, purple, and well last pink looking thing, orange, cyan

    private Vector2[] adjacentDirections = new Vector2[] { Vector2.left, Vector2.right, Vector2.down, Vector2.up };
    [HideInInspector] public int column = -1;
    [HideInInspector] public int row = -1;
    [HideInInspector] public bool hasToUpdatePosition;

    [HideInInspector] public SpriteRenderer sr;
    [HideInInspector] public int pieceColor = -1;

    /// <summary>
    /// The selected and burst scales are derived from the editor scale, so both are 1.15 times
    /// whatever size the prefab has.
    /// </summary>
    private void Awake() //! Call it Awake bc this needs to always run before start
    {
        sr = GetComponent<SpriteRenderer>();

        origScale = transform.localScale;
        selectedScale = origScale * 1.15f;
        burstyScale = origScale * 1.15f;
    }

    private void Update()
    {
        if (hasToUpdatePosition)
        {
            Vector3 dest = transform.localPosition;
            // Moves in local space at 6 units per second, so a one-cell step of one unit takes
            // about a sixth of a second.
            dest = Vector3.MoveTowards(transform.localPosition, targPos, speed * Time.deltaTime);
            transform.localPosition = dest;

            // Snaps exactly onto the target once within .01, and releases this piece's hold on the
            // controller's moving counter.
            if (Vector3.Distance(dest, targPos) < .01f)
            {
                SetHasToUpdatePosition(false);
                transform.localPosition = targPos;
            }
        }

        if (bursting)
        {
            burstTimer += Time.deltaTime;

            Vector3 targ = transform.localScale;
            // The blend factor burstTimer / timeToBurst reaches 1 at 0.15 seconds, when the piece
            // is fully at 1.15 times its size and bursts.
            targ = Vector3.Lerp(targ, burstyScale, burstTimer / timeToBurst);
            transform.localScale = targ;

            if (burstTimer >= timeToBurst)
            {
                Burst();
            }
        }
    }

    //! Activated from PieceHandler
    public void SetNewPosition(Vector3 targPos)
    {
        this.targPos = targPos;
        SetHasToUpdatePosition(true);
    }

    /// <summary>
    /// The counter only changes when the flag really flips, so every increase is paired with
    /// exactly one decrease. SetMC must have run before any move, or mc is null here.
    /// </summary>
    private void SetHasToUpdatePosition(bool b)
    {
        if (b != hasToUpdatePosition)
        {
            hasToUpdatePosition = b;

            if (hasToUpdatePosition)
            {
                mc.IncreaseUpdatingPositionCounter();
            }
            else
            {
                mc.DecreaseUpdatingPositionCounter();
            }
        }
    }

    //! Activated from PieceHandler to set the piece handler of this piece
    public void SetMC(Match3Controller mc)
    {
        this.mc = mc;
        isInPlay = false;
        // Pooled pieces start hidden and out of play until SetInPlay is called.
        gameObject.SetActive(false);
    }

    //! On start and slightly random sprite for piece
    public void RandomizeType(int cantBe1 = -1, int cantBe2 = -1)
    {
        // Rerolls until the color avoids both exclusions. This needs more colors in regSprites
        // than valid exclusions, or the loop never ends.
        do { pieceColor = Random.Range(0, regSprites.Length); }
        while (pieceColor == cantBe1 || pieceColor == cantBe2);

        // pieceColor indexes every sprite array, so all four arrays must keep the same color order
        // and length.
        sr.sprite = regSprites[pieceColor];
    }

    //! Activated from PieceHandler
    public void SetInPlay(int column, int row)
    {
        // Resets any size left over from selection or bursting when a pooled piece is reused.
        transform.localScale = origScale;

        this.column = column;
        this.row = row;
        matchFound = false;

        gameObject.SetActive(true);
        isInPlay = true;
        appliedEffect = false;
    }

    public bool IsInPlay() { return isInPlay; }
    public SpriteRenderer GetSpriteRenderer() { return sr; }

    //! The following methods are for player controlled pieces
    public void SelectPiece()
    {
        if (mc.IsClickable())
        {
            if (mc.SetCurrentlySelected(this))
            {
                transform.localScale = selectedScale;
                selected = true;
            }
        }
    }

    public void DeselectPiece()
    {
        if (mc.IsClickable())
        {
            transform.localScale = origScale;
            selected = false;
            mc.NullifyCurrentlySelected();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the direction of the drag matters. The screen-pixel length is thrown away.
        Vector3 dragVector = (eventData.position - eventData.pressPosition).normalized;
        // The direction index must follow the order of adjacentDirections: left, right, down, up.
        GameObject other = GetAdjacent(adjacentDirections[GetDragDirection(dragVector)]);
        if (other) mc.SwapPieces(this, other.GetComponent<Match3Piece>());

        dragging = false;
    }

    private void OnMouseUp()
    {
        // The dragging flag keeps the release that ends a drag from also toggling selection.
        if (isInPlay && !dragging)
        {
            if (!selected) SelectPiece();
            else DeselectPiece();
        }
    }

    //! END //! The previous methods are for player controlled pieces

    private GameObject GetAdjacent(Vector2 castDir) //* Basically checks left righ up down for anything with collider
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, castDir, .5f);
        // The ray starts at this piece's center, so a hit on its own collider is ignored.
        if (hit.collider != null && hit.collider.gameObject != gameObject)
        {
            return hit.collider.gameObject;
        }

        return null;
    }

    //* Gets sides of piece
    public List<GameObject> GetAllAdjacentPieces()
    {
        List<GameObject> adjacentPieces = new List<GameObject>();

        for (int i = 0; i < adjacentDirections.Length; i++)
        {
            GameObject go = GetAdjacent(adjacentDirections[i]);
            if (go != null)
            {
                adjacentPieces.Add(go);
            }
        }

        return adjacentPieces;
    }

    //* Casts in a direction and collects the consecutive pieces of the same color
    private List<GameObject> FindMatch(Vector2 castDir)
    {
        List<GameObject> adjacentPiecesMatched = new List<GameObject>();

        RaycastHit2D hit = Physics2D.Raycast(transform.position, castDir, .75f);
        // Every collider reached by these rays must carry a Match3Piece, or GetComponent returns
        // null here. Stars have color -1, so a star only chains with other stars.
        while (hit.collider != null
            && hit.collider.GetComponent<Match3Piece>().pieceColor == pieceColor)
        { //! -> while I can keep casting rays -and- the sprite is the same (is ineffecient blech)
            
            adjacentPiecesMatched.Add(hit.collider.gameObject);
            // Each further cast starts from the piece just found, so the chain stops at the first
            // gap or different color.
            hit = Physics2D.Raycast(hit.collider.transform.position, castDir, .75f);
        }

        return adjacentPiecesMatched;
    }

    //* Clears matches, takes in a pair of opposite directions
    //! Calls find match with that pair, saves adjacentPiecesMatched as the delete marked gameObjects in allAdjacentPieces
    //! If there are 3 or more in a line, all are set to be removed from play on that check
    //! Sets match found to true if set to remove from play is done
    private int ClearMatch(Vector2[] paths)
    {
        // Counts matching neighbours along both directions, not this piece itself. A count of 2
        // (one left, one right) means a line of three.
        List<GameObject> allAdjacentPieces = new List<GameObject>();

        //* 0 is left, 1 is right, 2 is down, 3 is up, idfk
        for (int i = 0; i < paths.Length; i++)
        {
            allAdjacentPieces.AddRange(FindMatch(paths[i]));
        }

        if (allAdjacentPieces.Count >= 2)
        {
            for (int i = 0; i < allAdjacentPieces.Count; i++)
            {
                // Neighbours leave play at once and may fire their own special effects. This
                // piece's own fate is decided in ClearAllMatches.
                allAdjacentPieces[i].GetComponent<Match3Piece>().SetOutOfPlay(true);
            }
            matchFound = true;
        } //* If 3>= then the set to delete pieces are returned, then after the loops are done. Sets out of play

        return allAdjacentPieces.Count;
    }

    public void SetOutOfPlay(bool reallyRemoveFromPlay = true)
    {
        if (isInPlay)
        {
            int pow = -1;

            if (!appliedEffect)
            {
                // A star has pieceColor -1, so this check also keeps the arrays from being indexed
                // with -1. pow is 1 for row, 2 for column and 3 for bomb.
                if (sr.sprite != mulSprite) //* if they is a special power they make special effect with match
                {
                    if (sr.sprite == horSprites[pieceColor]) pow = 1;
                    else if (sr.sprite == verSprites[pieceColor]) pow = 2;
                    else if (sr.sprite == bomSprites[pieceColor]) pow = 3;
                }

                if (pow > -1)
                {
                    appliedEffect = true;
                    mc.UseSpecialPieceAt(column, row, pow); //! Calls SetRowOutOfPlay(), ColumnOutOfPlay(), or SetBlowUpPowerOutOfPlay() from Match3Controller
                }
            }

            if (reallyRemoveFromPlay) isInPlay = false;
            else appliedEffect = false;
            // A removed or triggered piece stops moving and releases its count.
            SetHasToUpdatePosition(false);
        }
    }

    //* Starts the burst animation for match3 pieces (from Match3Controller)
    public void StartBurst()
    {
        burstTimer = 0;
        bursting = true;
    }

    //* (from Update)
    private void Burst()
    {
        bursting = false;
        mc.ActivateMatch3Particle(transform.position.x, transform.position.y);
        // The piece is only hidden. It stays pooled for a later SetInPlay.
        gameObject.SetActive(false);
    }

    public void SetAppliedEffect() { appliedEffect = true; }

    //! Calls ClearMatch with directions || returns (matches from paths added together)
    public int ClearAllMatches()
    { //* Returns the number of times there were matches, if checked and found more than were checked returns the previous answer

        // Pieces already cleared report no matches.
        if (!isInPlay) return 0;

        int matchesFound = ClearMatch(new Vector2[] { Vector2.left, Vector2.right });
        int matchesFound2 = ClearMatch(new Vector2[] { Vector2.up, Vector2.down });

        if (matchFound)
        { //* I.e. if this is what happens when two colors match > 2 units together
            // More than 3 neighbours in one line means five or more in a row, for example 2 left
            // plus 2 right. A star takes no color.
            if (matchesFound > 3 || matchesFound2 > 3)
            { //* Star piece
                sr.sprite = mulSprite; //* m
                pieceColor = -1;
            }
            else if (matchesFound > 1 && matchesFound2 > 1)
            { //* Bomby piece
                // An existing row, column or bomb piece fires its effect before its sprite is
                // replaced.
                if (IsSpecialPieceButNotStar()) SetOutOfPlay(false);

                sr.sprite = bomSprites[pieceColor];
                // This fires straight away only if the piece was taken out of play during the
                // checks above.
                if (!appliedEffect && !isInPlay) mc.UseSpecialPieceAt(column, row, 3); //* Bomb goes off
            }
            else if (matchesFound > 2)
            { //* Ver Piece
                if (IsSpecialPieceButNotStar()) SetOutOfPlay(false);

                sr.sprite = verSprites[pieceColor];
                if (!appliedEffect && !isInPlay) mc.UseSpecialPieceAt(column, row, 2); //* column goes off
            }
            else if (matchesFound2 > 2)
            { //* Hor Piece
                if (IsSpecialPieceButNotStar()) SetOutOfPlay(false);

                sr.sprite = horSprites[pieceColor];
                if (!appliedEffect && !isInPlay) mc.UseSpecialPieceAt(column, row, 1); //* Row goes off
            }
            else
            { //* Normal Piece
                // A plain line of three removes this piece along with its neighbours.
                SetOutOfPlay(true);
            }

            // Cleared before the next check so an earlier match doesn't carry over.
            matchFound = false;
            mc.TriggerNullSearch(gameObject);
        }

        // This sum counts neighbours only. It is not the number of pieces cleared.
        return matchesFound + matchesFound2;
    }

    //! Takes in a Vector3 dragVector and converts it to an int that corresponds with 0 = left, 1 = right, 2 = down, 3 = up
    private int GetDragDirection(Vector3 dragVector)
    {
        float positiveX = Mathf.Abs(dragVector.x);
        float positiveY = Mathf.Abs(dragVector.y);

        // Ties go vertical. For example, (0.7, 0.7) maps to 3 (up).
        if (positiveX > positiveY)
        {
            return (dragVector.x > 0) ? 1 : 0;
        }
        else
        {
            return (dragVector.y > 0) ? 3 : 2;
        }
    }

    /// <summary>
    /// These checks match any color's variant, unlike IsSpecialPieceButNotStar, which checks only
    /// this piece's color.
    /// </summary>
    public bool IsVer() { for (int i = 0; i < verSprites.Length; i++) { if (sr.sprite == verSprites[i]) return true; } return false; }
    public bool IsHor() { for (int i = 0; i < horSprites.Length; i++) { if (sr.sprite == horSprites[i]) return true; } return false; }
    public bool IsBom() { for (int i = 0; i < bomSprites.Length; i++) { if (sr.sprite == bomSprites[i]) return true; } return false; }
    public bool IsStar() { return sr.sprite == mulSprite; }
    public bool IsSpecialPieceButNotStar()
    {
        // A star's -1 color must not index the arrays.
        if (pieceColor > -1)
        {
            if (sr.sprite == bomSprites[pieceColor] || sr.sprite == horSprites[pieceColor] || sr.sprite == verSprites[pieceColor])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Kept even though empty: Unity's event system only sends begin-drag and end-drag to objects
    /// that also implement IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {}
}

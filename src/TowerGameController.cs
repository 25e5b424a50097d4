/*
 * A tower-stacking minigame. A pooled piece swings left and right, and a tap lands it through
 * PositionCurrentPiece. That method compares the piece's x with the top of the tower (lastPieceX,
 * lastPieceWidth, lastPieceSRSize). A piece that overlaps enough becomes a trimmed static copy
 * plus a falling offcut; otherwise the whole piece falls, and after a second the keep-playing
 * screen opens. Each frame the world transform is eased downward so the newest piece stays near
 * mid-screen, and background layers are recycled from a pool. Start builds the pools and calls
 * SetToInitialVariables, the first tap calls StartGame, and Restart and KeepPlaying reset or
 * resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;

public class TowerGameController : MiniGameController
{
    [SerializeField] TextMeshProUGUI instText;
    [SerializeField] Transform world;
    [SerializeField] Transform piecesBase;
    [SerializeField] Transform piecesPool;
    [SerializeField] Transform backgroundPool;
    [SerializeField] AudioSource perfectAS;
    [SerializeField] AudioSource failAS;
    [SerializeField] AudioSource landedAS;
    [SerializeField] AudioClip perfectClip1;
    [SerializeField] AudioClip perfectClip2;
    [SerializeField] AudioClip perfectClip3;
    [SerializeField] AudioClip perfectClip4;

    bool isRunning;
    bool isRestarting;
    TowerGamePiece[] pieces;
    TowerGamePiece currentPiece;

    /// <summary>
    /// These are the world-x bounds the swinging piece turns around at. The max value is also
    /// reused as the camera-follow lerp rate.
    /// </summary>
    const float movingPieceMaxX = 1.5f;
    const float movingPieceMinX = -1.5f; 
    const float startMovingPieceSpeed = 2f;
    /// <summary>
    /// The swing speed is raised by this amount after each landed piece. For example, after 10
    /// landings the speed is 2 + 10 × 0.075 = 2.75.
    /// </summary>
    const float movingSpeedIncrement = 0.075f;  
    const float startHeight = 0f;

    /// <summary>
    /// lastPieceX, lastPieceWidth and lastPieceSRSize describe the current top of the tower. The
    /// next placement is measured against them and the next piece is sized from them.
    /// </summary>
    float lastPieceX;
    float lastPieceWidth;
    float currentMovingPieceSpeed;
    float lastPieceRectWidth = 512f;
    /// <summary>
    /// A tolerance in sprite-renderer size units. An offset below it counts as perfect, and the
    /// remaining overlap must exceed it for the piece to land at all.
    /// </summary>
    float perfectFitFloatValue = 0.3f;
    float minY;
    /// <summary>
    /// The world y at which the tower top is held: half the base piece's height below the screen
    /// center.
    /// </summary>
    float middleOfScreenY;
    bool pieceMovingLeft = true;
    /// <summary>
    /// The index of the template sprite used last. It is passed back into Activate so two
    /// consecutive pieces use different templates.
    /// </summary>
    int lastPieceSpriteRenderer = -1;
    Vector2 lastPieceSRSize;
    /// <summary>
    /// Trimmed pieces created on landing. They are destroyed once they scroll well below the
    /// screen, or when the game resets.
    /// </summary>
    List<GameObject> addedGameObjects;
    Transform lastBackgroundPositionedTransform;
    TowerGameBackgroundLayer[] backgroundsPoolObjs;
    /// <summary>
    /// Counts consecutive perfect landings and chooses which perfect clip plays.
    /// </summary>
    int perfCombo;
    
    void Start()
    {
        StartMinigame("MushyTower", 1);
        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);
        
        // The world y of the bottom screen edge. The base piece sits on it, and it serves as the
        // cull line for scrolled-out pieces.
        minY = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0)).y;
        piecesBase.position = new Vector3(0, minY, 0);
        backgroundsPoolObjs = backgroundPool.GetComponentsInChildren<TowerGameBackgroundLayer>();

        middleOfScreenY = Camera.main.ScreenToWorldPoint(new Vector3((Screen.width / 2), Screen.height / 2, 0)).y - piecesBase.GetComponentInChildren<SpriteRenderer>().bounds.size.y/2 ;

        pieces = piecesPool.GetComponentsInChildren<TowerGamePiece>();
        for (int i = 0; i < pieces.Length; i++)
        {
            // Every pool piece starts with baseHeight 0, parented to the pool.
            pieces[i].SetUp(piecesPool, 0);
        }
     
        SetToInitialVariables();

    }

    void PositionBackground(int num)
    {
        // Picks random layers that are not showing and stacks each one on the previously placed
        // layer. It keeps looping until num layers have been placed, so the pool must contain at
        // least num hidden layers.
        int i = 0;
        do
        { 
            int randomBackground = UnityEngine.Random.Range(0, backgroundsPoolObjs.Length);
            if (!backgroundsPoolObjs[randomBackground].BeingShown())
            {
                backgroundsPoolObjs[randomBackground].SetPosition(world, lastBackgroundPositionedTransform);
                lastBackgroundPositionedTransform = backgroundsPoolObjs[randomBackground].transform;
                i++;
            }

        } while (i < num);
    }

    void SetInitialLastPieceValues() 
    {
        if(addedGameObjects != null)
        {
            // Destroys pieces left from the previous run, iterating backwards.
            for (int i = addedGameObjects.Count - 1; i >= 0; i--)
            {
                Destroy(addedGameObjects[i]);
            }
        }
        addedGameObjects = new List<GameObject>();
        // Makes the base piece the top of the tower again.
        lastPieceX = piecesBase.transform.localPosition.x;
        lastPieceWidth = piecesBase.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
        lastPieceSRSize = piecesBase.GetComponentInChildren<SpriteRenderer>().size;
    }

    void Update()
    {
        // Everything freezes while a restart is pending, an overlay is open, or before the first
        // tap.
        if (!isRestarting && !miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy && isRunning)
        {
            if (currentPiece && currentPiece.moving)
            {
                if (pieceMovingLeft)
                {
                    currentPiece.transform.Translate(-currentMovingPieceSpeed * Time.deltaTime, 0, 0);
                    if (currentPiece.transform.position.x < movingPieceMinX)
                    {
                        pieceMovingLeft = false;
                    }
                }
                else
                {
                    currentPiece.transform.Translate(currentMovingPieceSpeed * Time.deltaTime, 0, 0);
                    if (currentPiece.transform.position.x > movingPieceMaxX)
                    {
                        pieceMovingLeft = true;
                    }
                }
            }

            // The camera follows the piece. If the piece is 1 unit above middleOfScreenY, the
            // world moves a Time.deltaTime × 1.5 fraction of that 1 unit down this frame, closing
            // the gap gradually.
            if (currentPiece.transform.position.y > middleOfScreenY)
            {     
                float heightToMove = currentPiece.transform.position.y - middleOfScreenY; 
                Vector3 movePos = world.position;
                movePos.y -= (heightToMove);

                world.position = Vector3.Lerp(world.position, movePos, Time.deltaTime * movingPieceMaxX); 
            }

            for (int i = addedGameObjects.Count - 1; i >= 0; i--)
            {
                // Pieces more than 4 units below the bottom edge are destroyed.
                if (addedGameObjects[i].transform.position.y < minY - 4)
                {
                    Destroy(addedGameObjects[i]);
                    addedGameObjects.RemoveAt(i);
                }
            }

            for (int i = 0; i < backgroundsPoolObjs.Length; i++)
            {
                // A new layer is stacked on top before the expiring one goes back to the pool, so
                // the background chain continues upward.
                if (backgroundsPoolObjs[i].BeingShown() && backgroundsPoolObjs[i].CheckIfShouldBeHidden())
                {
                    PositionBackground(1);
                    backgroundsPoolObjs[i].ResetHiddenBackground(backgroundPool);
                }
            }
        }
    }

    void OnMouseDown()
    {
        // Taps are ignored while an overlay is open or a restart is pending. The first tap of a
        // run starts the game.
        if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy && !isRestarting)
        {
            if (isRunning)
            {
                // Besides the mouse-down event, Fire1 must also have been pressed this frame.
                if (currentPiece && currentPiece.moving && Input.GetButtonDown("Fire1"))
                {
                    PositionCurrentPiece();
                }
            }
            else
            {
                StartGame();
            }
        }
    }

    // 최종 조각 크기 결정!
    void PositionCurrentPiece()
    {
        // Decides whether the tapped piece lands, and at what width, by comparing its offset from
        // the tower top. On a landing it builds the static copy, updates the tower-top state, the
        // score and the speed, and spawns the next piece. On a miss the pool piece itself gets
        // physics and the run ends.
        Sprite sprite = currentPiece.sr.sprite;

        // The offset as a fraction of the last piece's width. goinLeft is true when the piece sits
        // to the right of lastPieceX.
        float currentCone = (lastPieceX - currentPiece.transform.position.x) / lastPieceWidth;
        bool goinLeft;
        if (currentCone < 0) goinLeft = true;
        else goinLeft = false;
        currentCone = Mathf.Abs(currentCone);
        // absCur turns the offset into sprite-size units. scaleNum works out to absCur / size.x,
        // the overhanging fraction, and dif is the overlap that remains. For example, with size.x
        // 4 and absCur 1, scaleNum is 0.25 and dif is 3.
        float absCur = currentCone * currentPiece.sr.size.x;

        float scaleNum = 1 - ((currentPiece.sr.size.x - absCur) / currentPiece.sr.size.x); 
        float dif = currentPiece.sr.size.x - absCur;

        // The piece lands only when the overhang is less than the full width and more than 0.3
        // size units still overlap; otherwise the else branch drops it.
        if ((scaleNum < 1 && dif > perfectFitFloatValue))
        {
            bool middleAcc = false;

            // An offset within 0.3 size units is treated as perfect: the piece snaps to lastPieceX
            // and keeps its full width.
            if (absCur > perfectFitFloatValue)
            {
                middleAcc = true;
            }

            GameObject bigPiece = new GameObject();
            bigPiece.name = "bigDuderino";
            bigPiece.transform.localScale = currentPiece.transform.localScale;

            SpriteRenderer sr = bigPiece.AddComponent<SpriteRenderer>();
            Vector2 newSizeVector = currentPiece.sr.size;

            sr.sprite = sprite;
            sr.drawMode = SpriteDrawMode.Sliced;
            sr.tileMode = SpriteTileMode.Continuous;
            sr.adaptiveModeThreshold = 0.5f;
            sr.size = newSizeVector;

            Vector2 bigPos = currentPiece.transform.position;
            
            float diff = 0;

            if (middleAcc) // 정상 배치
            {
                // Cuts the overhang off the width, then shifts the piece by half the width lost
                // toward the tower so the kept part lines up over it. For example, if the last
                // piece is 1 wide and the trimmed one is 0.75, diff is 0.25 and the piece moves
                // 0.125.
                newSizeVector.x -= (scaleNum * currentPiece.sr.size.x);
                sr.size = newSizeVector;

                diff = lastPieceWidth - sr.bounds.size.x;

                if (goinLeft) bigPos.x -= (diff * 0.5f);
                else bigPos.x += (diff * 0.5f);
            }

            else // Perfect 배치
            {
                bigPos.x = lastPieceX; // X -> 이전 X
            }

            bigPiece.transform.position = bigPos;
            bigPiece.transform.parent = world;

            // The landed copy becomes the new tower top, so the next piece spawns at this trimmed
            // size.
            lastPieceWidth = sr.bounds.size.x;

            lastPieceSRSize = sr.size;

            lastPieceX = bigPiece.transform.localPosition.x;
           
            addedGameObjects.Add(bigPiece);

            if (middleAcc)
            {
                perfCombo = 0;
                PlayLandingSound();

                // The offcut is a separate object with a Rigidbody2D and TowerGameFallingPiece, so
                // it flies off and destroys itself 1.5 s later.
                GameObject smallPiece = new GameObject();
                smallPiece.name = "smallDuderino";
                smallPiece.transform.localScale = currentPiece.transform.localScale;

                // Builds a sprite from a lastPieceRectWidth square at the texture origin, pivoted
                // at its center.
                Sprite smallSprite = Sprite.Create(sprite.texture, new Rect(0.0f, 0.0f, lastPieceRectWidth, lastPieceRectWidth), new Vector2(0.5f, 0.5f));

                SpriteRenderer smallSR = smallPiece.AddComponent<SpriteRenderer>();
                Vector2 smallSizeVector = currentPiece.sr.size;

                smallSR.drawMode = SpriteDrawMode.Sliced;
                smallSR.tileMode = SpriteTileMode.Continuous;
                smallSR.sprite = smallSprite;
                smallSR.adaptiveModeThreshold = 0.5f;

                smallSR.size = smallSizeVector;
                smallSR.sortingOrder = 10;

                Rigidbody2D rigidbody = smallPiece.AddComponent<Rigidbody2D>();
                smallPiece.AddComponent<TowerGameFallingPiece>();

                // The offcut width is the overhang fraction of the full size. It is applied only
                // at the end, after the position has been computed from the full-size bounds.
                smallSizeVector.x = (scaleNum * currentPiece.sr.size.x); // 조각 난거
 
                Vector2 smallerPos = currentPiece.transform.position;
                smallerPos.y += (smallSR.bounds.size.y / 2);

                if (goinLeft)
                {
                    // The offcut is centered out toward the overhanging side and pushed and spun
                    // the same way.
                    smallerPos.x += (sprite.bounds.size.x * currentPiece.transform.localScale.x) * (1 - scaleNum) / 2;
                    rigidbody.AddForce(new Vector2(75, 100));
                    rigidbody.AddTorque(UnityEngine.Random.Range(-180, -360));
                }

                else
                {
                    smallerPos.x -= (sprite.bounds.size.x * currentPiece.transform.localScale.x) * (1 - scaleNum) / 2;
                    rigidbody.AddForce(new Vector2(-75, 100));
                    rigidbody.AddTorque(UnityEngine.Random.Range(180, 360));
                }

                smallPiece.transform.position = smallerPos;
                smallPiece.transform.parent = world;
                smallSR.size = smallSizeVector;
            }
            else
            {
                perfCombo++;
                PlayLandingSound();
            }

            // The check runs before score is incremented, so a cone is awarded on the first,
            // fourth, seventh and later every third landing.
            if (score % 3 == 0)
            {
                iceCreamCones++;
                SetCones(iceCreamCones);
            }

            currentMovingPieceSpeed += movingSpeedIncrement;
            score++;
            SetScore(score);
            // Spawns the next piece, which also returns the piece just landed to the pool; its
            // landed copy was made above.
            ActivateNewPiece();
        }
        else
        {
            // The sprite child moves down by half the piece height while the root moves up by the
            // same amount. The piece looks the same, but the root origin sits higher when physics
            // takes over.
            Vector3 srPos = currentPiece.sr.transform.position;
            srPos.y -= currentPiece.sr.bounds.size.y / 2;
            currentPiece.sr.transform.position = srPos;

            Vector3 pos = currentPiece.transform.position;
            pos.y += currentPiece.sr.bounds.size.y / 2;
            currentPiece.transform.position = pos;
            
            Rigidbody2D rigidbody = currentPiece.gameObject.AddComponent<Rigidbody2D>();
      
            // The missed piece is flung in the direction it was travelling.
            if (pieceMovingLeft)
            {
                if (rigidbody)
                {
                    rigidbody.AddForce(new Vector2(-75, 100));
                    rigidbody.AddTorque(UnityEngine.Random.Range(180, 360));
                }
            }
            else
            {
                if (rigidbody)
                {
                    rigidbody.AddForce(new Vector2(75, 100));
                    rigidbody.AddTorque(UnityEngine.Random.Range(-180, -360));
                }
            }

            // Ends the run after a short delay.
            DroppedPiece();
        }
    }

    void PlayLandingSound()
    {
        // A normal landing plays a thud with a random pitch. A perfect streak picks a clip by
        // combo length, staying on clip 4 from the fourth perfect landing on.
        if(perfCombo == 0)
        {
            landedAS.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            landedAS.Play();
        }
        else
        {
            if (perfCombo == 1)
            {
                perfectAS.clip = perfectClip1;
            }
            else if (perfCombo == 2)
            {
                perfectAS.clip = perfectClip2;
            }
            else if (perfCombo == 3)
            {
                perfectAS.clip = perfectClip3;
            }
            else if (perfCombo >= 4)
            {
                perfectAS.clip = perfectClip4;
            }

            perfectAS.Play();
        }
    }

    void ActivateNewPiece()
    {
        currentPiece = GetUnusedPiece(currentPiece);
        lastPieceSpriteRenderer = currentPiece.Activate(score, world, lastPieceRectWidth, movingPieceMinX, movingPieceMaxX, lastPieceSRSize, lastPieceSpriteRenderer);
    }

    void ActivateNewPieceFixed()
    {
        currentPiece = GetUnusedPiece(currentPiece);
        // With min and max both set to lastPieceX, the piece spawns exactly above the tower.
        lastPieceSpriteRenderer = currentPiece.Activate(score, world, lastPieceRectWidth, lastPieceX, lastPieceX, lastPieceSRSize, lastPieceSpriteRenderer);
    }

    TowerGamePiece GetUnusedPiece(TowerGamePiece lastPiece = null) 
    {
        // Tries random indices up to 1000 times. If no free piece is found it returns pieces[0]
        // whether or not it is shown, and lastPiece is reset only when a free piece was found.
        int num = 0;
        TowerGamePiece check = null;

        do
        {
            int randomPiece = UnityEngine.Random.Range(0, pieces.Length);
            if (!pieces[randomPiece].BeingShown())
            {
                if (lastPiece != null)
                {
                    lastPiece.Reset();
                }
                return pieces[randomPiece];
            }
            num++;
        } while (check == null && num < 1000);
        return pieces[0];
    }

    void StartGame()
    {
        isRunning = true;
        SetScore(0);
        SetCones(0);
        instText.gameObject.SetActive(false);
        // Spawns the first swinging piece.
        ActivateNewPiece();
    }

    void SetToInitialVariables()
    {
        perfCombo = 0;
        currentMovingPieceSpeed = startMovingPieceSpeed;
        SetInitialLastPieceValues();
        lastBackgroundPositionedTransform = null;

        // Undoes all camera-follow scrolling.
        world.position = Vector3.zero;

        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i].Reset();
        }

        for (int i = 0; i < backgroundsPoolObjs.Length; i++)
        {
            backgroundsPoolObjs[i].ResetHiddenBackground(backgroundPool);
        }

        // Stacks five fresh background layers from the bottom up.
        PositionBackground(5);
        instText.gameObject.SetActive(true);

    }

    public void DroppedPiece()
    {
        failAS.Play();

        isRestarting = true;
        // GameOver is invoked by name after one second, so renaming that method breaks this call.
        Invoke("GameOver", 1);
    }

    public void GameOver()
    {
        OpenKeepPlayingScreen();
        
    }

    public override void KeepPlaying()
    {
        isRestarting = false;
        isRunning = true;

        // Restores the base width so the resumed tower continues at full size.
        lastPieceWidth = piecesBase.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
        lastPieceSRSize = piecesBase.GetComponentInChildren<SpriteRenderer>().size;

        // The piece spawns exactly at lastPieceX and is placed immediately. A zero offset counts
        // as a perfect landing, which scores and spawns the next swinging piece. Spawning it also
        // resets the dropped piece, removing its Rigidbody2D.
        ActivateNewPieceFixed();
        PositionCurrentPiece();
        
        base.KeepPlaying();
    }

    public override void Restart()
    {
        isRestarting = false;
        // With isRunning false, the next tap goes through StartGame.
        isRunning = false;

        SetToInitialVariables();
        base.Restart();
    }
}

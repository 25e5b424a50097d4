/*
 * Controls one pooled piano tile: the controller places it in a lane and slides it while it is
 * kinematic, and a tap turns it into a dynamic body thrown off screen, then recycled two seconds
 * later. The clickable flag blocks scoring twice, and a piece is only reused once it is both
 * unclickable and inactive.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class PianoGamePiece : MonoBehaviour
{
    private const float HORI_SPACING = 1.86f;
    /// <summary>
    /// Lane x is START_X plus lane times HORI_SPACING: lanes 0 to 3 sit at -2.8, -0.94, 0.92 and
    /// 2.78.
    /// </summary>
    private const float START_X = -2.8f;

    private AudioSource aS;
    private bool clickable;
    private Rigidbody2D rb;
    private int laneNum;
    private PianoGameController pgc;
    private float timeToDelete;
    private Collider2D coll;
    [SerializeField]
    public SpriteRenderer mainRenderer;

    private void Awake()
    {
        aS = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody2D>();
        coll = GetComponent<Collider2D>();
    }

    public void SetGameController(PianoGameController pgc)
    {
        this.pgc = pgc;
        clickable = false;
        gameObject.SetActive(false);
    }

    public void Initialize(int laneNum, float lastPieceY, bool afterStart)
    {
        coll.enabled = true;
        this.laneNum = laneNum;
        // For rows spawned during play the y argument is a world height, so the local position
        // sets x and the world y is then overwritten; setup rows use it as local y.
        if (afterStart)
        {
            transform.localPosition = new Vector3(START_X + laneNum * HORI_SPACING, lastPieceY, 0f);

            Vector3 newPos = transform.position;
            newPos.y = lastPieceY;
            transform.position = newPos;
        }
        else
        {
            transform.localPosition = new Vector3(START_X + laneNum * HORI_SPACING, lastPieceY, 0f);
        }

        transform.localRotation = Quaternion.Euler(Vector3.zero);

        clickable = true;
        gameObject.SetActive(true);
        // Kinematic, so only the controller's position changes move it until it is tapped.
        rb.bodyType = RigidbodyType2D.Kinematic;

        timeToDelete = 0;
    }

    // Returns falls if it is not yet time to delete
    public bool CheckTimeToDelete()
    {
        // While a thrown piece counts down this returns true, including on the frame it is
        // recycled, which tells the controller not to move it.
        if (timeToDelete > 0)
        {
            timeToDelete -= Time.deltaTime;
            if (timeToDelete <= 0)
            {                
                RecyclePiece();
            }
            return true;
        }
        return false;
    }

    public void RecyclePiece()
    {
        pgc.SetPieceAsUnused(this);
        gameObject.SetActive(false);
    }

    private void OnMouseDown()
    {
        Click(true);
    }

    public void Click(bool awardPoints)
    {
        if (clickable && pgc.IsClickable())
        {
            // The collider is disabled and clickable cleared first so the same piece cannot be
            // tapped again while it flies away.
            coll.enabled = false;
            clickable = false;
            rb.bodyType = RigidbodyType2D.Dynamic;

            rb.velocity = Vector3.zero;
            rb.angularVelocity = 0f;

            // Lanes 0 and 1 are thrown left and lanes 2 and 3 right, each with an upward push and
            // a random spin.
            bool leftSide = laneNum == 0 || laneNum == 1;
            if(leftSide)
                rb.AddForce(new Vector2(UnityEngine.Random.Range(-300, -600), UnityEngine.Random.Range(300, 600)));
            else
                rb.AddForce(new Vector2(UnityEngine.Random.Range(300, 600), UnityEngine.Random.Range(300, 600)));

            rb.AddTorque(UnityEngine.Random.Range(-360, 360));

            timeToDelete = 2f;
            aS.pitch = UnityEngine.Random.Range(0.9f, 1.25f);
            aS.Play();

            // Pieces cleared by KeepPlaying pass false, so they fly off without points.
            if (awardPoints)
            {
                pgc.ClickedOnPiece(laneNum);
            }
        }
    }

    public bool IsClickable()
    {
        return clickable;
    }

    public bool IsAvailableToSpawn()
    {
        if(!clickable && !gameObject.activeInHierarchy)
        {
            return true;
        }
        return false;
    }
}

/*
 * A pooled tower piece made of a root transform with one child. Activate copies a random template
 * renderer's look onto a new SpriteRenderer on the child, sizes it to the previous piece and
 * places it above the tower by score. Reset strips that renderer and any Rigidbody2D, which lets
 * the piece count as free again.
 */
using UnityEngine;

public class TowerGamePiece : MonoBehaviour
{
    [SerializeField] SpriteRenderer[] possibleSpriteRenderers; // 선택 될 놈

    [HideInInspector]
    public SpriteRenderer sr; // Active 상태일때 사용될 컴포넌트
    GameObject child;

    float baseHeight;
    [HideInInspector]
    public bool moving;
    float height;
    float startingY;
    float minY;
    int pieceNumber;

    bool beingShown;

    void Awake()
    {
        child = transform.GetChild(0).gameObject;
        // The world y of the bottom screen edge, used as the baseline for spawn height.
        minY = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
    }

    public void SetUp(Transform t, float bh)
    {
        baseHeight = bh;
        transform.parent = t;
        beingShown = false;
    }

    public void Reset()
    {
        // Undoes the child offset applied when the piece was dropped.
        child.transform.localPosition = Vector3.zero;
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody)
        {
            rigidbody.velocity = Vector2.zero;
            rigidbody.angularVelocity = 0f;
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            Destroy(rigidbody);
        }

        if (GetComponentInChildren<SpriteRenderer>())
        {
            // Destroying the renderer is what frees the piece. Destroy is deferred to the end of
            // the frame, so BeingShown still reports true until then.
            Destroy(GetComponentInChildren<SpriteRenderer>());
        }

        beingShown = false;
    }

    public int Activate(int n, Transform t, float newRectWidth, float minX, float maxX, Vector2 lastPieceSRSize, int cantBeSpriteRenderer = -1)
    {  
        beingShown = true;
        moving = true;
        int randomSR; // 랜덤하게 선택 될 놈

        // Rerolls until the index differs from the excluded one. When an index is excluded, this
        // needs at least two templates.
        do
        {            
            randomSR = Random.Range(0, possibleSpriteRenderers.Length);
        } while (randomSR == cantBeSpriteRenderer);

        SpriteRenderer possibSr = possibleSpriteRenderers[randomSR];
        sr = child.AddComponent<SpriteRenderer>();
        sr.sprite = possibSr.sprite;
        sr.size = lastPieceSRSize; 
        sr.drawMode = possibSr.drawMode;
        sr.tileMode = possibSr.tileMode;
        sr.adaptiveModeThreshold = possibSr.adaptiveModeThreshold;
        sr.enabled = true;

        sr.sortingOrder = 9;

        transform.parent = t;
        pieceNumber = n;
        transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        child.transform.localScale = new Vector3(1, 1, 1);

        height = sr.bounds.size.y;
        // The spawn y is minY + height × (n + 1) + baseHeight. For example, with a height of 0.5,
        // a score of 4 and baseHeight 0, the piece spawns 2.5 above minY.
        Vector3 pos = new Vector3(Random.Range(minX, maxX), minY + ((height * (pieceNumber + 1) + baseHeight)), 0);
        transform.localPosition = pos;

        return randomSR;
    }

    public bool BeingShown()
    {
        // The piece counts as shown whenever any child SpriteRenderer still exists, regardless of
        // the flag.
        if(GetComponentInChildren<SpriteRenderer>() == null)
        {
            return beingShown;
        }
        return true;
    }
}

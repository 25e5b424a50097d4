/*
 * Platform that sends the player upward when landed on from above. SetType clears all flags and
 * then sets at most one of bouncy, moving or cloud along with its sprite, and the trigger handler
 * reads those flags. The game controller calls SetType each time it places a pooled platform.
 */
using UnityEngine;

public class MushyJumpPlatform : MonoBehaviour
{
    [SerializeField]
    private Sprite[] spriteVariations;
    [SerializeField]
    private Sprite spriteVariationBouncy;
    [SerializeField]
    private Sprite spriteVariationMoving;
    [SerializeField]
    private Sprite spriteVariationCloud;

    bool isBouncy;
    bool isMoving;
    bool isCloud;
    SpriteRenderer spriteRenderer;

    float min;
    float max;
    float jumpSpeed;

    // Start is called before the first frame update
    void Start()
    {
        // Horizontal bounds for moving platforms, one left and one right of center; for example,
        // -1.5 and 1.5.
        min = Random.Range(-2f, -1f);
        max = Random.Range(1f, 2f);
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetType("normal");
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving == true)
        {
            // Moves x back and forth between min and max at 2 units per second, driven by global
            // time.
            transform.position = new Vector3(Mathf.PingPong(Time.time * 2f, max - min) + min, transform.position.y, transform.position.z);
        }
    }

    public void SetType(string type = "normal")
    {
        // Flags are cleared first so a reused platform keeps none of its old behavior. An
        // unrecognized type string leaves all flags off and the previous sprite in place.
        isBouncy = false;
        isMoving = false;
        isCloud = false;

        if (type == "normal")
        {
            spriteRenderer.sprite = spriteVariations[Random.Range(0, spriteVariations.Length)];
        }
        else if (type == "bouncy")
        {
            spriteRenderer.sprite = spriteVariationBouncy;
            isBouncy = true;
        }
        else if (type == "moving")
        {
            spriteRenderer.sprite = spriteVariationMoving;
            isMoving = true;
        }
        else if (type == "cloud")
        {
            spriteRenderer.sprite = spriteVariationCloud;
            isCloud = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.attachedRigidbody.transform.gameObject.GetComponent<MushyJumpPlayer>().GetIsInGame() == true)
        {
            // Only a player moving down or at rest is bounced, so a player jumping up from below
            // passes through.
            if (collision.attachedRigidbody.velocity.y <= 0)
            {
                Rigidbody2D rb = collision.attachedRigidbody;

                if (rb)
                {
                    Vector2 v = rb.velocity;

                    if (isBouncy == true)
                    {
                        // Vertical speed is set, not added: 20 for bouncy platforms and 10
                        // otherwise, whatever the falling speed was. Horizontal speed is kept.
                        v = new Vector2(rb.velocity.x, 20f);
                    }
                    else
                    {
                        v = new Vector2(rb.velocity.x, 10f);
                    }

                    rb.velocity = v;

                    if (isCloud == true)
                    {
                        // Cloud platforms vanish after one bounce. The object stays in the
                        // controller's spawned list until PoolPlatform reclaims it by height.
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}

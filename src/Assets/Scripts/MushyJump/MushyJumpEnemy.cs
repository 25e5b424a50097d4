/*
 * Moving hazard for the jumping minigame. SetType picks the sprite, the collider offset, and
 * either side-to-side or circling motion. SetCanMove starts the motion from the current position.
 * Touching a player that is in a game calls the player's TakeDamage.
 */
using UnityEngine;

public class MushyJumpEnemy : MonoBehaviour
{
    float RotateSpeed = 1.5f;
    float Radius = 1f;

    float min;
    float max;

    Vector2 _centre;
    float _angle;
    bool canMove;
    SpriteRenderer spriteRenderer;
    CircleCollider2D circleCollider2D;
    [SerializeField]
    private Sprite[] spriteVariations;
    bool isCircle;

    // Start is called before the first frame update
    void Start()
    {
        // Random horizontal bounds for side-to-side motion; for example, -1.5 and 1.5 give a
        // 3-unit sweep.
        min = Random.Range(-2f, -1f);
        max = Random.Range(1f, 2f);

        circleCollider2D = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetType(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            if (isCircle == true)
            {
                _angle += RotateSpeed * Time.deltaTime;

                // Sin for x and Cos for y start the enemy at the top of its circle (angle 0 gives
                // offset 0,1) and move it clockwise around _centre. At 1.5 radians per second, one
                // lap takes about 4.2 seconds.
                var offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * Radius;
                transform.position = _centre + offset;
            }
            else
            {
                // PingPong over max - min, shifted by min, moves x back and forth between min and
                // max at 2 units per second. The timing follows global time, not the moment the
                // enemy appeared.
                transform.position = new Vector3(Mathf.PingPong(Time.time * 2f, max - min) + min, transform.position.y, transform.position.z);
            }
        }
    }

    public void SetType(int type = 0)
    {
        isCircle = false;

        if (type == 0)
        {
            spriteRenderer.sprite = spriteVariations[0];
            circleCollider2D.offset = new Vector2(0f, 0f);
        }
        else if (type == 1)
        {
            spriteRenderer.sprite = spriteVariations[1];
            isCircle = true;
            circleCollider2D.offset = new Vector2(0.7f, 0.1f);
            // A circling enemy orbits the spot where it stands when its type is set.
            _centre = transform.position;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.attachedRigidbody.gameObject.GetComponent<MushyJumpPlayer>().GetIsInGame() == true)
        {
            Rigidbody2D rb = collision.attachedRigidbody;
            bool shouldHide = rb.gameObject.GetComponent<MushyJumpPlayer>().TakeDamage();

            if (shouldHide == true)
            {
                // The enemy is dropped far below the view so the controller's PoolEnemy returns it
                // to the pool on its next pass.
                transform.position = new Vector2(0f, -100f);
            }
        }
    }

    public void SetCanMove(bool b)
    {
        canMove = b;

        if (canMove == true)
        {
            _centre = transform.position;
        }
    }
}

/*
 * Power-up pickup that circles a fixed centre and, when the in-game player touches it, gives that
 * player a jetpack or shield and moves itself far below the play area. SetType picks the sprite
 * and records the current position as the orbit centre, so it should be called after the object is
 * placed.
 */
using UnityEngine;

public class MushyJumpPowerUp : MonoBehaviour
{
    [SerializeField] private Sprite spriteVariationJetpack;
    [SerializeField] private Sprite spriteVariationShield;

    private SpriteRenderer spriteRenderer;
    private string type;

    Vector2 _centre;
    float _angle = 0;

    private float RotateSpeed = 0.5f;
    private float Radius = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Every pickup starts as a shield; a later SetType call switches it.
        SetType("shield");
    }

    // Update is called once per frame
    void Update()
    {
        _angle += RotateSpeed * Time.deltaTime;

        // The angle is in radians, so at 0.5 per second one orbit of radius 0.5 takes about 12.6
        // seconds; at angle 0 the offset is (0, 0.5), directly above the centre.
        var offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * Radius;
        transform.position = _centre + offset;
    }

    public void SetType(string s)
    {
        type = s;

        if(type == "jetpack")
        {
            spriteRenderer.sprite = spriteVariationJetpack;
        } else if (type == "shield")
        {
            spriteRenderer.sprite = spriteVariationShield;
        }

        _centre = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.attachedRigidbody.gameObject.GetComponent<MushyJumpPlayer>().GetIsInGame())
        {
            Rigidbody2D rb = collision.attachedRigidbody;

            if (type == "jetpack")
            {
                rb.gameObject.GetComponent<MushyJumpPlayer>().StartJetpack();
            }
            else if (type == "shield")
            {
                rb.gameObject.GetComponent<MushyJumpPlayer>().StartShield();
            }

            // Parked at y -100 rather than destroyed, so the object stays in the scene.
            transform.position = new Vector2(0, -100);
        }
    }
}

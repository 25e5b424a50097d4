/*
 * Moves the player with a Rigidbody2D. It floats with no gravity until StartGame, flaps on Fire1,
 * and dies on any collision or on leaving the camera's vertical range, telling the controller when
 * it does. The controller calls DoUpdate only during live play and toggles kinematic mode during
 * pauses.
 */
using UnityEngine;

public class FlappyGameSmooshy : MonoBehaviour {

    [HideInInspector] public bool isAlive;
    Rigidbody2D rb;
    FlappyGameController controller;
    SpriteRenderer spriteRenderer;
    [SerializeField] ParticleSystem ps;

    float flapStr = 350f, maxY, minY, startingGravityScale;

    private void Awake () {

        // Vertical bounds come from the camera; DoUpdate treats crossing either one as a hit.
        maxY = -Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0)).y;
        minY = Camera.main.ScreenToWorldPoint (new Vector3 (0, 1, 0)).y;

        spriteRenderer = GetComponent<SpriteRenderer> ();
        rb = GetComponent<Rigidbody2D> ();
        // The editor's gravity scale is saved for StartGame and Flap, then set to zero so the body
        // hangs still before play.
        startingGravityScale = rb.gravityScale;
        rb.gravityScale = 0;
        ResetSmooshy ();
    }

    public void SetController (FlappyGameController c) {
        controller = c;
    }

    public void DoUpdate () {
        if (Input.GetButtonDown ("Fire1")) {
            Flap ();
        }
        if (transform.position.y > maxY || transform.position.y < minY) {
            Collided ();
        }
    }

    public void SetAlternativeGravityScale () {
        rb.gravityScale = 0.2f;
    }

    void Flap () {
        controller.PlayFlapSound ();
        // Undoes the 0.2 scale set by SetAlternativeGravityScale after a continue.
        if (rb.gravityScale != startingGravityScale) {
            rb.gravityScale = startingGravityScale;
        }
        Vector3 velocity = rb.velocity;
        // Vertical speed is zeroed first so each flap gives the same lift, whether the smooshy was
        // falling or rising.
        velocity.y = 0;
        rb.velocity = velocity;
        rb.angularVelocity = 0;
        rb.AddForce (Vector3.up * flapStr);
    }

    public void ResetSmooshy () {
        float minX = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0)).x;
        float maxX = -Camera.main.ScreenToWorldPoint (new Vector3 (1, 0, 0)).x;
        // Puts the smooshy 7.5% of the way from the left bound toward the right; with bounds -5
        // and 5 that is x = -4.25.
        transform.position = new Vector3 (Mathf.Lerp (minX, maxX, 0.075f), 0, 0);
        transform.rotation = Quaternion.Euler (Vector3.zero);
        spriteRenderer.enabled = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0;
    }

    public void StartGame () {
        isAlive = true;
        transform.localRotation = Quaternion.Euler (Vector3.zero);
        rb.gravityScale = startingGravityScale;
    }

    void Collided () {
        // The isAlive guard makes a hit count once, even when bounds and collisions both fire.
        if (isAlive) {
            rb.gravityScale = 0;
            isAlive = false;
            spriteRenderer.enabled = false;
            controller.StartGameOver ();
            ps.transform.position = transform.position;
            ps.Play ();
        }
    }

    private void OnCollisionEnter2D (Collision2D coll) {
        Collided ();
    }

    public void SetKinematic () {
        // Velocity is cleared before and after the kinematic switch, so after a pause the smooshy
        // starts from rest.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0;
        rb.isKinematic = true;
    }

    public void UnsetKinematic () {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0;
        rb.isKinematic = false;
    }

}

/*
 * Moves a 2D physics player sideways from button input, wraps it across the camera's left and
 * right edges, and runs two timed power-ups. Update counts the power-up timers down on frame time
 * while FixedUpdate applies the forces, so both read the same isJetpacking flag. Input and
 * movement only take effect while the game controller found by tag reports a game in progress.
 * OnStartGame and OnEndGame switch gravity on and off around each round.
 */
using UnityEngine;
using UnityEngine.SpatialTracking;

public class MushyJumpPlayer : MonoBehaviour
{
    [SerializeField] private GameObject jetpackSprite;
    [SerializeField] private GameObject shieldSprite;
    
    private bool moveRight;
    private bool moveLeft;

    /// <summary>
    /// Horizontal force applied per physics step while a direction is held; force stops being added
    /// once speed reaches 10 units per second in that direction.
    /// </summary>
    private float movementSpeed = 20f;

    private Rigidbody2D rigidBody;
    private Vector2 startPos;

    private MushyJumpGameController gc;

    private bool isJetpacking;
    private bool isShielding;

    private float jetpackPowerUpTimer;
    private float shieldPowerUpTimer;

    private float jetpackSpeed = 10f;

    // Start is called before the first frame update
    void Start()
    {
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<MushyJumpGameController>();
        rigidBody = GetComponent<Rigidbody2D>();
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (isJetpacking)
        {
            jetpackPowerUpTimer -= Time.deltaTime;
            if (jetpackPowerUpTimer < 0)
            {
                StopJetpack();
            }
        }

        if (isShielding)
        {
            shieldPowerUpTimer -= Time.deltaTime;
            if (shieldPowerUpTimer < 0)
            {
                StopShield();
            }
        }
    }

    private void FixedUpdate()
    {
        if (gc.GetIsInGame())
        {
            // Wraps around: past the left viewport edge the body jumps to the right edge x, and
            // past the right edge it jumps to the left edge, keeping its height.
            if (transform.position.x < Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x)
            {
                rigidBody.position = new Vector2(Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x, transform.position.y);
            }
            else if (transform.position.x > Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x)
            {
                rigidBody.position = new Vector2(Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x, transform.position.y);
            }

            // Left wins when both buttons are held. Force is only added while sideways speed is
            // under 10, so velocity levels off near 10 instead of growing without limit.
            if (moveLeft)
            {
                if (rigidBody.velocity.x > -10f)
                {
                    rigidBody.AddForce(new Vector2(-movementSpeed, 0));
                }
            }
            else if (moveRight)
            {
                if (rigidBody.velocity.x < 10f)
                {
                    rigidBody.AddForce(new Vector2(movementSpeed, 0));
                }
            }

            if (isJetpacking)
            {
                rigidBody.AddForce(new Vector2(0, jetpackSpeed));
            }
        }
    }

    public void OnLeftButtonPressed()
    {
        if (gc.GetIsInGame())
        {
            moveLeft = true;
        }
    }

    /// <summary>
    /// Releasing always clears the flag, even outside a game, so a held button cannot stay set
    /// after a round ends.
    /// </summary>
    public void OnLeftButtonReleased()
    {
        moveLeft = false;
    }

    public void OnRightButtonPressed()
    {
        if (gc.GetIsInGame())
        {
            moveRight = true;
        }
    }

    public void OnRightButtonReleased()
    {
        moveRight = false;
    }

    public bool GetIsInGame()
    {
        // Unity's object test is false for a missing or destroyed controller, so the player then
        // reports not in game.
        if (gc)
        {
            return gc.GetIsInGame();
        }
        return false;
    }

    // returns true if has shield, false if losing
    public bool TakeDamage()
    {
        // With the shield up the hit is absorbed and no game-over is triggered.
        if (isShielding)
        {
            return true;
        }

        if (gc)
        {
            gc.GameOver();
        }
        return false;
    }

    public void OnStartGame()
    {
        rigidBody.gravityScale = 1.5f;
    }

    public void OnEndGame()
    {
        // Clears both power-ups and sets gravity to zero so the player sits still at its start
        // point until OnStartGame sets gravity to 1.5 again.
        StopJetpack();
        StopShield();

        rigidBody.gravityScale = 0f;
        rigidBody.velocity = Vector3.zero;
        rigidBody.angularVelocity = 0f;

        transform.position = startPos;
        moveRight = false;
        moveLeft = false;
    }

    public void StartJetpack()
    {
        Debug.Log("Jetpack");
        isJetpacking = true;
        jetpackSprite.SetActive(true);
        // Picking up another jetpack while one runs restarts the 10 seconds rather than adding to
        // them; Update stops it once the timer drops below zero.
        jetpackPowerUpTimer = 10f;
    }
    private void StopJetpack()
    {
        isJetpacking = false;
        jetpackSprite.SetActive(false);
        jetpackPowerUpTimer = 0f;
    }
    public void StartShield()
    {
        Debug.Log("Shield");
        isShielding = true;
        shieldSprite.SetActive(true);
        // The shield lasts 20 seconds of frame time, and another pickup restarts that count rather
        // than extending it.
        shieldPowerUpTimer = 20f;
    }
    private void StopShield()
    {
        isShielding = false;
        shieldSprite.SetActive(false);
        shieldPowerUpTimer = 0f;
    }


}

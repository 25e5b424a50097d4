/*
 * Player body for planet hopping: it jumps off its planet, is pulled and turned by gravity while
 * airborne, and lands by stopping and reparenting to what it hit.
 */
using UnityEngine;

public class DonutHopPlayer : MonoBehaviour
{
    Rigidbody2D rb;
    DonutHopGameController gameController;
    bool midair = true;
    
    private void Awake()
    {
        gameController = FindObjectOfType<DonutHopGameController>();
        rb = GetComponent<Rigidbody2D>();
    }

    public void ApplyGravForce(Vector3 v)
    {
        // Turns the player so its up points away from the planet. Called from FixedUpdate at a
        // 0.02 s step, the 50 × deltaTime factor is 1, making the turn immediate.
        Quaternion rot = Quaternion.FromToRotation(transform.up, -v * 1f) * transform.rotation;
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, 50f * Time.deltaTime);
        rb.AddForce(v);
    }

    public void Jump()
    {
        midair = true;       
        // Unparenting first keeps the planet's spin from carrying the player.
        transform.parent = null;
        rb.AddForce(transform.up*500);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        midair = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0;

        gameController.AttachToPlanet(collision.transform);
    }

    public bool IsMidair() { return midair; } 
}

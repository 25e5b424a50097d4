/*
 * Holds one taco's physics state for the toss game. It stays kinematic until thrown, reports
 * scoring and basket sounds to the controller by collider name, and ends its own toss with a
 * timer. Reset prepares it for reuse, and TossOver hands control back through StartNewToss.
 */
using UnityEngine;

public class TacoTossGameTaco : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody rb;
    private SpriteRenderer sr;
    private bool inPlay;
    private bool scored;
    private bool hasHitSomething;
    private bool isSleeping;
    private TacoTossGameController controller;
    private Vector3 startPos;
    private float timeLeft;

    private void OnTriggerEnter(Collider other)
    {
        if(other.name == "BasketSoundCheck")
        {
            controller.PlayBasketAS();
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        hasHitSomething = true;
        if (collision.collider.name == "HitChecker")
        {
            // A taco scores at most once per Reset, even if it touches HitChecker again.
            if(!scored){
                controller.Hit();
                scored = true;
                inPlay = false;
            }
        }
        else if (inPlay)
        {
            inPlay = false;
        }
    }

    public void SetControllerAndInit(TacoTossGameController controller)
    {
        rb = GetComponent<Rigidbody>();
        sr = GetComponent<SpriteRenderer>();
        startPos = transform.position;
        this.controller = controller;
    }

    public void Reset()
    {
        // Each throw gets 5 seconds before the toss is forced to end.
        timeLeft = 5f;
        gameObject.SetActive(false);
        scored = false;
        inPlay = true;
        hasHitSomething = false;
        isSleeping = false;
        // Kinematic is the resting state the controller checks before reading a throw; AddForce
        // clears it.
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = startPos;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        ToTopSortingOrder();
    }

    public void ToBottomSortingOrder()
    {
        sr.sortingOrder = -3;
    }

    public void ToTopSortingOrder()
    {
        sr.sortingOrder = 5;
    }

    public void AddForce(Vector3 f)
    {
        rb.isKinematic = false;
        rb.AddForce(f);
    }

    public bool InPlay()
    {
        return inPlay;
    }

    public bool HasScored()
    {
        return scored;
    }

    public bool IsKinematic()
    {
        return rb.isKinematic;
    }

    public bool HasStopped()
    {
        return isSleeping;
    }

    private void TossOver()
    {
        rb.isKinematic = true;
        // isSleeping keeps Update from calling StartNewToss again for this throw.
        isSleeping = true;
        controller.StartNewToss();
    }

    private void Update()
    {
        if (!isSleeping)
        {
            if (!rb.isKinematic)
            {
                timeLeft -= Time.deltaTime;
                // Grouped as (over 1 s passed, nearly still and has hit something) or time up: a
                // taco resting at 0.01 speed after 2 s ends then, while one still rolling ends at
                // 5 s.
                if (timeLeft < 4 && (rb.velocity.magnitude < .025f && hasHitSomething) || timeLeft <= 0f)
                {
                    TossOver();
                }
            }
        }
    }
}

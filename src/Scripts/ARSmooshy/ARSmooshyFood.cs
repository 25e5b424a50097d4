/*
 * Drives one throwable food item. Throw detaches it from its holder, turns on physics and pushes
 * it. A three-second timer or being eaten then returns it to its saved local spot under the
 * holder. While it is thrown, entering a MouthCollider trigger eats it, and hitting an untagged
 * collider sets the smooshy's WrongAR state.
 */
using UnityEngine;

public class ARSmooshyFood : MonoBehaviour
{
    private ARSmooshyFoodController aRSmooshyFoodController;
    private float killTimer;
    private Vector3 resetPos;
    private GameObject foodHolder;
    private Rigidbody rigidBody;
    private bool isInWorld;

    private GameObject smooshy;


    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (killTimer > 0)
        {
            killTimer -= Time.deltaTime;

            if (killTimer <= 0)
            {
                Reset();
            }
        }
    }

    public void Throw(ARSmooshyFoodController c, Vector3 resetPosition, GameObject fh, Vector3 direction, GameObject smoosh)
    {
        aRSmooshyFoodController = c;
        resetPos = resetPosition;
        foodHolder = fh;
        killTimer = 3;

        smooshy = smoosh;

        rigidBody.isKinematic = false;
        transform.parent = null;
        // The drag vector is scaled by 35 and then capped at length 2. A 0.02 drag becomes 0.7,
        // while a 0.1 drag becomes 3.5 and is clamped to 2. Adding transform.forward gives even a
        // short flick some push.
        direction *= 35;
        Debug.Log("direction:" + direction + " mag:" + direction.magnitude);
        direction = Vector3.ClampMagnitude(direction, 2f);
        rigidBody.AddForce(transform.forward + direction, ForceMode.Impulse);

        isInWorld = true;
    }

    public void GetEaten()
    {
        transform.position = new Vector3(1000, 1000, 1000);
        // The item is parked far away at once and returned after one second. The kill timer keeps
        // running and may call Reset again later, which does nothing because isInWorld is already
        // false.
        Invoke("Reset", 1f);
    }

    void Reset()
    {
        // The isInWorld guard makes repeated Reset calls harmless; only the first one restores
        // physics, parent and pose.
        if (isInWorld)
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
            rigidBody.isKinematic = true;
            transform.parent = foodHolder.transform;
            transform.localPosition = resetPos;
            transform.localEulerAngles = Vector3.zero;

            isInWorld = false;
        }

    }

    public bool GetIsInWorld()
    {
        return isInWorld;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Untagged")
        {

            smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.WrongAR, false);

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only thrown food can be eaten, so items resting in the holder ignore the mouth.
        if (GetIsInWorld())
        {
            Debug.Log("on trigger: " + other.name);
            if (other.tag == "MouthCollider")
            {
                Debug.Log("eat food");
                GetEaten();
                smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.EatingAR, false);
            }
        }
    }
}

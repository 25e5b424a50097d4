/*
 * Walks a physics body at 0.5 units per second toward the last point given to MoveTowards, turning
 * only about the vertical axis to face it. It starts by targeting its own position, so it stays
 * still until the first call.
 */
using UnityEngine;
using UnityEngine.AI;

public class MushyMazePlayer : MonoBehaviour
{
    private Vector3 target;
    private Rigidbody rigidBody;

    private float speed = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        target = transform.position;
        rigidBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Vector3 q = target - gameObject.transform.position;
        rigidBody.velocity = q.normalized * speed;

        transform.LookAt(new Vector3(target.x,transform.position.y,target.z));

    }

    public void MoveTowards(Vector3 targetPoint)
    {
        target = targetPoint;
    }
}

/*
 * Eases this object toward a target each frame once Init has been called.
 */
using UnityEngine;

public class LerpTo : MonoBehaviour
{

    private float elapsedTime = 0;
    private Vector3 targetPos;
    private bool move;
    private float lerpSpeed;

    // Use this for initialization
    public void Init(Vector3 target, float speed = 0.1f)
    {
        move = true;
        targetPos = target;
        lerpSpeed = speed;
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            elapsedTime += Time.deltaTime;
            // The blend factor grows with time, so the object lands on the target once
            // elapsedTime*lerpSpeed reaches 1, e.g. after 10 seconds at the default 0.1.
            transform.position = Vector3.Lerp(transform.position, targetPos, elapsedTime * lerpSpeed);
        }
    }
}

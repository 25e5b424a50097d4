/*
 * Tells its targets controller when a shot ends, either four seconds after WasShot or on a
 * collision, and reports a hit on a Target-tagged collider. SetController must be called first.
 */
using UnityEngine;

public class ARSmooshyTargetProjectile : MonoBehaviour
{
    private ARSmooshyTargetsController aRSmooshyTargetsController;
    private float killTimer;
    // Update is called once per frame
    void Update()
    {
        if (killTimer > 0)
        {
            killTimer -= Time.deltaTime;

            if (killTimer <= 0)
            {
                aRSmooshyTargetsController.ShotDone();

            }
        }
    }

    public void WasShot()
    {
        killTimer = 4f;

    }

    public void SetController(ARSmooshyTargetsController c)
    {
        aRSmooshyTargetsController = c;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Zeroing the timer stops Update from reporting this shot again when the four seconds
        // would run out.
        killTimer = 0;
        aRSmooshyTargetsController.ShotDone();

        Debug.Log("hit:" + collision.transform.name);

        if (collision.transform.tag == "Target")
        {
            // The hit collider's parent object is passed, not the collider's own object.
            aRSmooshyTargetsController.HitTarget(collision.transform.parent.gameObject);
        }
    }
}

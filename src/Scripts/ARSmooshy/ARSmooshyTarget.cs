/*
 * Moves a target along the patrol path chosen by SetPatrolType and turns it to face the main
 * camera every frame. Horizontal and vertical patrols ping-pong within bounds taken from the
 * position it had when SetPatrolType ran, and the circular patrol orbits that position.
 */
using UnityEngine;

public class ARSmooshyTarget : MonoBehaviour
{
    float minX;
    float maxX;
    float minY;
    float maxY;
    Vector2 centre = new Vector2();
    float angle = 0;
    float rotateSpeed = 0.5f;
    float radius = 3f;
    private string patrolType;
    private float seconds;

    void Update()
    {
        seconds += Time.deltaTime;

        //always face the camera
        transform.LookAt(Camera.main.transform);

        if (patrolType == "horizontal")
        {
            // PingPong over a range of 8 moves x between the start minus 4 and the start plus 4 at
            // one unit per second. The seconds counter starts at the first Update, not at
            // SetPatrolType.
            transform.localPosition = new Vector3(Mathf.PingPong(seconds , (maxX - minX)) + minX, transform.localPosition.y, transform.localPosition.z);
        }
        else if (patrolType == "vertical")
        {
            // With a range of 2, y moves between the start plus 1 and the start plus 3, so the
            // target begins one unit above where it was placed.
            transform.localPosition = new Vector3(transform.localPosition.x, Mathf.PingPong(seconds, (maxY - minY)) + minY, transform.localPosition.z);
        }
        else if (patrolType == "circular")
        {
            // At 0.5 radians per second a lap takes about 12.6 s; angle 0 gives an offset of (0,
            // 3), directly above the centre.
            angle += rotateSpeed * Time.deltaTime;

            var offset = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * radius;
            transform.localPosition = new Vector3(centre.x + offset.x, centre.y + offset.y, transform.localPosition.z);
        }



    }

    /// <summary>
    /// Call this after positioning, since the bounds and centre are read from the current local
    /// position. Any other string leaves the target in place, still turning to face the camera.
    /// </summary>
    public void SetPatrolType(string type)
    {
        patrolType = type;

        if (patrolType == "horizontal")
        {
            minX = -4;
            maxX = 4;
            minX += transform.localPosition.x;
            maxX += transform.localPosition.x;

        }
        else if (patrolType == "vertical")
        {
            minY = 1;
            maxY = 3;
            minY += transform.localPosition.y;
            maxY += transform.localPosition.y;
        }
        else if (patrolType == "circular")
        {
            centre.x = transform.localPosition.x;
            centre.y = transform.localPosition.y;
        }
    }

}

/*
 * Drags this object across the screen with a single finger while keeping its depth. A drag begins
 * only when a touch starts on an object named like this one. The object follows the finger through
 * Moved and Stationary phases and is let go on Ended or Canceled. SkipFrame makes Update ignore
 * touch input for the current frame only.
 */
using UnityEngine;

/*
 * Component used for touching and dragging audio icons
 */

public class TouchAndDrag : MonoBehaviour
{
    private Transform touchedObject;
    /// <summary>
    /// Cleared at the end of every Update, so it blocks only the frame in which it was set.
    /// </summary>
    private bool skipFrame;

    private void Update()
    {
        if (Input.touchCount == 1 && !skipFrame)
        {
            Touch touch0 = Input.GetTouch(0);
            if (touch0.phase == TouchPhase.Began)
            {
                // ScreenPointToRay ignores the z of 10; only the screen x and y decide the ray.
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(touch0.position.x, touch0.position.y, 10));

                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.name == transform.name)
                    {
                        touchedObject = hit.transform;
                    }
                }
            }
            if (touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Canceled)
            {
                touchedObject = null;
            }

            if (touchedObject)
            {
                if (touch0.phase == TouchPhase.Moved || touch0.phase == TouchPhase.Stationary)
                {
                    // Projects the finger to a point 10 units in front of the camera, then keeps
                    // the object's own z so only x and y follow the finger.
                    Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(touch0.position.x, touch0.position.y, 10));
                    
                    Vector3 newPos = new Vector3(targetPos.x, targetPos.y, touchedObject.position.z);
                    touchedObject.position = newPos;
                }
            }
        }

        skipFrame = false;
    }

    //called by grid positions
    public void SkipFrame()
    {
        skipFrame = true;
    }
}

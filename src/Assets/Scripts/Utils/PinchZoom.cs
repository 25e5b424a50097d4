/*
 * Scales targetObject uniformly with a two-finger pinch, but only after a touch has begun on that
 * object. canZoom is set to true when a touch's Began phase raycasts onto the target, and it stays
 * true until all fingers lift. Each two-finger frame compares the current finger spacing with the
 * spacing before that frame's movement, shrinking the object as the fingers close and growing it
 * as they spread, within minScale to maxScale.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public GameObject targetObject;

    private bool canZoom;
    private float zoomSpeed = 0.5f;
    public float minScale = 1f;
    public float maxScale = 2f;

    private void Update()
    {
        if(Input.touchCount == 0)
        {
            // Lifting every finger ends permission to zoom, so the next pinch must start on the
            // target again.
            canZoom = false;
        }

        if (Input.touchCount == 1)
        {
            Touch touch1 = Input.GetTouch(0);

            // A first finger that begins on the target keeps zooming enabled when a second finger
            // joins later.
            canZoom = canZoom || CheckCanZoom(touch1);
        }

        if (Input.touchCount == 2)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            if (CheckCanZoom(touch1) || CheckCanZoom(touch2))
            {
                canZoom = true;
            }

            // Each finger's previous position is its current position minus this frame's movement.
            Vector2 tp1 = touch1.position - touch1.deltaPosition;
            Vector2 tp2 = touch2.position - touch2.deltaPosition;

            float prevTouchDelta = (tp1 - tp2).magnitude;
            float touchDelta = (touch1.position - touch2.position).magnitude;

            // The value is positive when the fingers move closer together. For example, a spacing
            // that goes from 200 to 180 gives 20, which lowers the scale by 20 × 0.5 × deltaTime,
            // about 0.17 at 60 fps.
            float deltaMagnitudeDiff = prevTouchDelta - touchDelta;

            if(targetObject && canZoom)
            {
                targetObject.transform.localScale -= new Vector3(deltaMagnitudeDiff * zoomSpeed, deltaMagnitudeDiff * zoomSpeed, deltaMagnitudeDiff * zoomSpeed) * Time.deltaTime;

                // Only the x axis is checked, but clamping sets all three axes, which keeps the
                // scale uniform.
                if(targetObject.transform.localScale.x > maxScale)
                {
                    targetObject.transform.localScale = new Vector3(maxScale, maxScale, maxScale);
                }

                if (targetObject.transform.localScale.x < minScale)
                {
                    targetObject.transform.localScale = new Vector3(minScale, minScale, minScale);
                }
            }            
        }
    }

    private bool CheckCanZoom(Touch touch)
    {
        if (touch.phase == TouchPhase.Began)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 10f));
            RaycastHit hit;

            // The transform reported by the hit must be the target's own transform, so hitting
            // another object does not enable zooming.
            if (Physics.Raycast(ray, out hit) && targetObject && hit.transform == targetObject.transform)
            {
                return true;
            }
        }

        return false;
    }
}

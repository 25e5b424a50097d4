/*
 * Scrolling background tile that stays hidden until placed. It is placed either at the left screen
 * edge or just right of the previous tile, with an optional random gap, and it reports when it has
 * scrolled fully past the left edge so it can be reused.
 */
using UnityEngine;

public class FlappyGameBackgroundLayer : MonoBehaviour
{
    SpriteRenderer sr;
    Transform t;

    float minX;
    float width;

    [SerializeField] float minOffsetX;
    [SerializeField] float maxOffsetX;

    private void Awake()
    {
        minX = Camera.main.ScreenToWorldPoint(new Vector3(1, 0, 0)).x;
        t = transform;
        sr = GetComponent<SpriteRenderer>();
        width = sr.bounds.size.x;
        sr.enabled = false;
    }

    public bool BeingShown()
    {
        return sr.enabled;
    }

    public void ResetHiddenBackground(Transform parent) {
        t.parent = parent;       
        sr.enabled = false;

    }

    public bool CheckIfShouldBeHidden() { 
        // True once the tile's x is more than one tile width left of the screen's left edge.
        if (t.position.x < minX - width)
        {
            return true;
        }
        return false;
    }

    public float SetPosition(Transform parent, Transform lastElement = null) {
        sr.enabled = true;

        // The tile is unparented while its world x is set and then reparented. The new x is
        // returned for placing the next tile.
        transform.parent = null;
        Vector3 newPos = transform.position;
        if (lastElement == null)
        {
            // The first tile starts 0.1 units left of the screen edge.
            newPos.x = minX - 0.1f;
        }
        else {
            float x = lastElement.position.x + width;
            if (maxOffsetX != 0) {
                x += Random.Range(minOffsetX, maxOffsetX);
            }

            newPos.x = x;
        }
        transform.position = newPos;
        transform.parent = parent;
        return newPos.x;
    }

}

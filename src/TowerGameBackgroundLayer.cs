/*
 * Places one background sprite in a vertical stack. SetPosition shows it at the top of the screen
 * or one height above the previous layer. CheckIfShouldBeHidden reports when it has moved fully
 * below the screen, and ResetHiddenBackground hides it under a given parent for reuse.
 */
using UnityEngine;

public class TowerGameBackgroundLayer : MonoBehaviour
{
    private SpriteRenderer sr;
    private Transform t;

    private float topOfScreenY;
    private float bottomOfScreenY;
    private float height;
    [SerializeField]
    private float minOffsetY;
    [SerializeField]
    private float maxOffsetY;

    private void Awake()
    {
        // Screen edges are read once from the main camera here and are not updated later.
        bottomOfScreenY = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)).y;
        topOfScreenY = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f)).y;
        t = transform;
        sr = GetComponent<SpriteRenderer>();
        sr.enabled = false;
        height = sr.bounds.size.y;
    }

    public bool BeingShown()
    {
        return sr.enabled;
    }

    public void ResetHiddenBackground(Transform parent)
    {
        t.parent = parent;
        sr.enabled = false;
    }
    //returns true if the object is fully below the screen
    public bool CheckIfShouldBeHidden()
    {
        if (t.position.y < bottomOfScreenY - height)
        {
            return true;
        }

        return false;
    }

    public float SetPosition(Transform parent, Transform lastElement = null)
    {
        sr.enabled = true;
        // Detached so the world position is set exactly, then parented again.
        transform.parent = null;
        Vector3 pos = new Vector3();
        if (lastElement == null)
        {
            pos.y = topOfScreenY;
        }
        else
        {
            float newPosY = lastElement.position.y + height;
            // A zero maxOffsetY means layers stack with no random gap.
            if(maxOffsetY != 0)
            {
                newPosY += Random.Range(minOffsetY, maxOffsetY);
            }
            pos.y = newPosY;
        }
        transform.position = pos;
        transform.parent = parent;
        return pos.y;
    }
}

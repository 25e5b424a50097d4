/*
 * Moves one pooled mole: it rises from below its position, stays up, sinks back and passes clicks
 * to the controller. It is activated through a position's AddMole and advanced each frame by the
 * controller's DoUpdate; it counts as active exactly while position is set.
 */
using UnityEngine;

public class SquishASmooshyGameMole : MonoBehaviour
{
    [HideInInspector]
    public SquishASmooshyGamePosition position;
    private SpriteRenderer sr;
    private SquishASmooshyGameController controller;

    [SerializeField]
    private Sprite regSprite;
    [SerializeField]
    private Sprite upSprite;

    private Vector3 startPos;
    private Vector3 targetPos;
    /// <summary>
    /// Half the sprite height plus 0.25; the mole starts this far below its position so it rises
    /// fully into view.
    /// </summary>
    private float sizeOffsetter;

    private float speed = 5f;
    private float timeActive = 0f;
    private float timeToStayUp = 3f;

    private bool baddy;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        sizeOffsetter = sr.bounds.size.y / 2f + .25f;
    }

    public void DoUpdate()
    {
        // timeActive grows by speed per second, so with speed 5 the rise takes 0.2 s, the mole
        // stays up until timeActive passes 15 (3 s), and the sink takes another 0.2 s before it
        // frees its position.
        timeActive += Time.deltaTime * speed;

        if (timeActive < 1f)
        {
            transform.position = Vector3.Lerp(startPos, targetPos, timeActive);
        }
        else if (timeActive > timeToStayUp * speed)
        {
            float t = timeActive - timeToStayUp * speed;
            transform.position = Vector3.Lerp(targetPos, startPos, t);
            if (t >= 1f)
            {
                position.RemoveMole();
                Deactivate();
            }
        }
        else if (!baddy && sr.sprite != regSprite && timeActive >= 1f)
        {
            sr.sprite = regSprite;
        }
    }

    public void SetController(SquishASmooshyGameController controller, bool baddy)
    {
        this.controller = controller;
        this.baddy = baddy;
    }

    public void ActivateAndSetPosition(SquishASmooshyGamePosition position)
    {
        // Recomputed here because SpawnMole sets the scale just before activation, and the bounds
        // follow the scale.
        sizeOffsetter = sr.bounds.size.y / 2f + .25f;
        this.position = position;
        Vector3 newPos = targetPos = position.transform.position;
        newPos.y -= sizeOffsetter;
        transform.position = startPos = newPos;
        sr.sortingOrder = position.sortingLayer;
        timeActive = 0f;
        if (!baddy)
        {
            sr.sprite = upSprite;
        }
    }

    private void OnMouseDown()
    {
        Squished();
    }

    public void Squished()
    {
        controller.MoleSquished(this);
    }

    public void Deactivate()
    {
        // Clearing position is what makes IsActive false and lets the Get methods pick this mole
        // again.
        position = null;
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        if (position != null)
        {
            return true;
        }
        return false;
    }

    public bool IsBaddy()
    {
        return baddy;
    }
}

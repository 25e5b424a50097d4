/*
 * Lets the player squish the costume by pressing on it and dragging downward, writing the result
 * into one of two blend shapes on the child skinned mesh. Update reads Fire1 and a raycast from
 * the main camera each frame and turns the vertical drag into a target weight. It eases the
 * standing or sitting weight toward that target while the object is held, then lets both weights
 * fall once it is released. Other code sets whether touching and squishing are allowed and whether
 * the costume is standing, and reads the weights back. Crossing a set weight raises OnFullSquish
 * on the SmooshyMushy component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/*
 * Squishable component used by costumes that smoosh and mush.
 * Touching costume moves up and down on the Y as they're squished
 */

public class Squishable : MonoBehaviour
{
    private bool isBeingTouched = false;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    /// <summary>
    /// Release rate in weight units per second; at 60 fps each weight drops by about 8.3 per frame.
    /// </summary>
    private float blendSpeed = 500f;

    private float squishFromTopBlend;
    private float squishFromTopWhileSittingBlend;

    public int squishFromTopIndex;
    public int squishFromTopWhileSittingIndex;

    /// <summary>
    /// Values from the previous frame, kept so the full-squish check fires only on the frame a
    /// weight first crosses its limit.
    /// </summary>
    private float lastSquishFromTopBlend;
    private float lastSquishFromTopWhileSittingBlend;

    private bool touchingEnabled = true;
    private bool canSquish;
    private bool isStanding;

    /// <summary>
    /// Screen position where the current press began, so the drag is measured from there rather
    /// than from the screen edge.
    /// </summary>
    private Vector3 startTouch;

    private void Awake()
    {
        skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        canSquish = true;
    }

    private void Update()
    {
        if (canSquish)
        {
            bool didHit = false;

            //blend to be sent to costume
            float blend = 0f;

            // The Camera.main check skips the raycast when the scene has no camera tagged
            // MainCamera.
            if (Input.GetButton("Fire1") && touchingEnabled && Camera.main)
            {
                Ray raya = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(raya, out hit))
                {
                    didHit = true;
                    // Matching is by name, so another object with the same name also counts as
                    // touching this one.
                    if (hit.transform.name != transform.name)
                    {
                        SetIsBeingTouched(false);
                    }
                    else
                    {
                        //on initial touch
                        if (!isBeingTouched)
                        {
                            startTouch = Input.mousePosition;
                        }

                        // Dragging down gives a positive value; for example, starting at y=600 and
                        // moving to y=350 gives 250/500 = 0.5, which becomes 75 after the scaling
                        // below.
                        blend = (startTouch.y - Input.mousePosition.y) / 500;
                       
                        //on initial touch
                        if (!isBeingTouched)
                        {
                            // The first frame of a press always targets zero, so a press alone
                            // does not squish.
                            blend = 0f;
                        }

                        blend *= 150f;

                        SetIsBeingTouched(true);
                    }
                }
            }

            

            if (isBeingTouched)
            {
                if (isStanding)
                {
                    // Lerp at deltaTime*20 moves about a third of the remaining gap per frame at
                    // 60 fps; the target of 75 from the example is capped at 50 here.
                    squishFromTopBlend = Mathf.Lerp(squishFromTopBlend, blend, Time.deltaTime * 20f);
                    if(squishFromTopBlend > 50)
                    {
                        squishFromTopBlend = 50;
                    }
                    if (squishFromTopBlend < 0f)
                    {
                        squishFromTopBlend = 0f;
                    }
                    skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopIndex, squishFromTopBlend);
                }
                else
                {
                    squishFromTopWhileSittingBlend = Mathf.Lerp(squishFromTopWhileSittingBlend, blend, Time.deltaTime * 20f);
                    // The sitting shape follows the same path but is capped at 30.
                    if (squishFromTopWhileSittingBlend > 30)
                    {
                        squishFromTopWhileSittingBlend = 30;
                    }
                    if (squishFromTopWhileSittingBlend < 0f)
                    {
                        squishFromTopWhileSittingBlend = 0f;
                    }
                   
                    skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopWhileSittingIndex, squishFromTopWhileSittingBlend);
                }
            }

            // The weight is written before it is lowered, so the mesh lags one step behind. The
            // fall stops once the value reaches -100, the same resting value SetCanSquish uses.
            if (!isBeingTouched && squishFromTopBlend > -100)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopIndex, squishFromTopBlend);

                squishFromTopBlend -= blendSpeed * Time.deltaTime;
            }
            if (!isBeingTouched && squishFromTopWhileSittingBlend > -100)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopWhileSittingIndex, squishFromTopWhileSittingBlend);
                squishFromTopWhileSittingBlend -= blendSpeed * Time.deltaTime;
            }

            // No hit, or the mouse button not held, ends the touch, so the next press sets a new
            // startTouch.
            if (!didHit)
            {
                SetIsBeingTouched(false);
            }

            if (Input.GetButtonUp("Fire1"))
            {
                SetIsBeingTouched(false);
            }

            //faking an event for whether squished

            if (squishFromTopBlend > 40 && lastSquishFromTopBlend <= 40)
            {
                // Fires once as the standing weight rises past 40, which requires dragging far
                // enough for a target above 40 (raw drag above about 133 pixels).
                GetComponent<SmooshyMushy>().OnFullSquish();
            }
            if (squishFromTopWhileSittingBlend > 20 && lastSquishFromTopWhileSittingBlend <= 20)
            {
                // The sitting version fires as its weight rises past 20.
                GetComponent<SmooshyMushy>().OnFullSquish();
            }

            lastSquishFromTopBlend = squishFromTopBlend;
            lastSquishFromTopWhileSittingBlend = squishFromTopWhileSittingBlend;
        }
    }

    public void SetTouchingEnabled(bool b)
    {
        touchingEnabled = b;
    }

    public float GetSquishFromTopBlend()
    {
        return squishFromTopBlend;
    }

    public float GetSquishFromTopWhileSittingBlend()
    {
        return squishFromTopWhileSittingBlend;
    }

    public void SetIsStanding(bool b)
    {
        isStanding = b;
    }

    private void SetIsBeingTouched(bool b)
    {
        isBeingTouched = b;
    }

    //called outside of update - allowed or blocked

    public void SetCanSquish(bool b)
    {
        // Setting false stops Update from doing anything and sets both weights to -100 at once, so
        // the mesh returns to its starting position.
        canSquish = b;

        if (!canSquish)
        {
            //send to starting position
            squishFromTopBlend = -100;
            skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopIndex, squishFromTopBlend);

            squishFromTopWhileSittingBlend = -100;
            skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopWhileSittingIndex, squishFromTopWhileSittingBlend);
        }
    }

    public bool GetIsBeingSquished()
    {
        // Uses a threshold of 5 so a weight that is still falling, or near zero, does not count as
        // a squish.
        if (squishFromTopBlend > 5 || squishFromTopWhileSittingBlend > 5)
        {
            return true;
        }

        return false;
    }
}

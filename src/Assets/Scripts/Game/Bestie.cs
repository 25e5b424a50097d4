/*
 * Decides each frame where the Bestie character stands and which animation it plays, based on the
 * name of the current main screen. When happiness is 20 or more, the tutorial is completed and the
 * current screen is not BestieScreen, it plays random room jumps on a 14-second cycle. Otherwise
 * it is posed at one of the UIManager's bestiePositions for each screen. Holding a click on the
 * character plays a jump and a sound, and any state other than the jump or the dance falls back to
 * idle. Dance is the external entry point for the dance state.
 */
using UnityEngine;

public class Bestie : MonoBehaviour
{
    Animator animator;
    private float timeSinceLastRoomAnimation;

    /// <summary>
    /// These names must match the Animator state names exactly, because they are passed straight to
    /// animator.Play.
    /// </summary>
    private string[] bedroomAnimations = new string[] { "bedroomJump_01", "bedroomJump_02" };
    private string[] livingroomAnimations = new string[] { "livingRoomJump_sofa", "livingRoomJump_window", "livingRoomJump_wiggle" };
    private string[] kitchenAnimations = new string[] { "kichenJump_01", "kichenJump_02" };
    private float roomAnimationCooldown = 14f;
    private GameObject model;
    private UIManager uiManager;

    // Start is called before the first frame update
    private void Start()
    {
        // The first child is the visible model. Hiding it hides the character while this script
        // keeps running.
        model = transform.GetChild(0).gameObject;
        // Starting the timer at the cooldown means the first eligible frame already passes the
        // strict > test in RandomRoomAnimations and plays a room animation.
        timeSinceLastRoomAnimation = roomAnimationCooldown;
        animator = GetComponentInChildren<Animator>();
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // On the customization screen the model is hidden and the rest of the method, including
        // the room-animation timer, is skipped.
        if (uiManager && uiManager.GetCurrentMainScreenName() == "CustomizationScreen")
        {
            model.SetActive(false);
            return;
        }
        else
        {
            model.SetActive(true);
        }


        // The tutorial check needs the stored string to be exactly "true".
        if (uiManager && uiManager.GetCurrentMainScreenName() != "BestieScreen" && AppManager.instance.GetMeterManager().GetBestieHappinessPercentage() >= 20 && PlayerPrefs.GetString("TutorialCompleted") == "true")
        {
            if (uiManager.GetCurrentMainScreenName() == "HappyScreen")
            {
                // In room-animation mode on HappyScreen, the model is hidden while the state is
                // idle, so it only appears during a room jump.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
                {
                    model.SetActive(false);
                }
                else
                {
                    model.SetActive(true);
                }
            }
            // The early return skips click handling and the idle fallback below, so a room
            // animation is never cut short here.
            RandomRoomAnimations();
            return;
        }
        else if (uiManager && uiManager.GetCurrentMainScreenName() == "HappyScreen")
        {
            // Index 0 is used for HappyScreen, 2 for HungerScreen, 3 for SleepScreen and 1 for any
            // other screen, so bestiePositions needs at least four entries.
            transform.position = uiManager.bestiePositions[0].transform.position;
            transform.rotation = uiManager.bestiePositions[0].transform.rotation;

            // On these three screens, a dance started by Dance is immediately turned back into
            // idle.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("dance1"))
            {
                animator.Play("idle");
            }

        }
        else if (uiManager && uiManager.GetCurrentMainScreenName() == "HungerScreen")
        {
            transform.position = uiManager.bestiePositions[2].transform.position;
            transform.rotation = uiManager.bestiePositions[2].transform.rotation;

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("dance1"))
            {
                animator.Play("idle");
            }

        }
        else if (uiManager && uiManager.GetCurrentMainScreenName() == "SleepScreen")
        {
            transform.position = uiManager.bestiePositions[3].transform.position;
            transform.rotation = uiManager.bestiePositions[3].transform.rotation;
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("dance1"))
            {
                animator.Play("idle");
            }

        }
        else
        {
            transform.position = uiManager.bestiePositions[1].transform.position;
            transform.rotation = uiManager.bestiePositions[1].transform.rotation;
        }



        // GetButton is true for every frame the button is held. The raycast therefore repeats each
        // frame until a jump or dance starts.
        if (Input.GetButton("Fire1"))
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("dance1") && !animator.GetCurrentAnimatorStateInfo(0).IsName("prototypeJump"))
            {
                if (Camera.main)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    // Does the ray intersect any objects excluding the player layer
                    if (Physics.Raycast(ray, out hit) && hit.transform.name == transform.name)
                    {
                        animator.Play("prototypeJump");

                        AppManager.instance.GetBestieManager().PlaySound();
                    }
                }

                // While the button is held, this return skips the idle fallback, even when the ray
                // missed the character.
                return;
            }
        }

        // Any state other than the jump or the dance is forced to idle each frame. A jump, for
        // example, is allowed to finish and only drops to idle once the Animator leaves it.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("prototypeJump"))
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("dance1"))
            {
                animator.Play("idle");
            }
        }
    }

    /// <summary>
    /// Called from outside. On the Happy, Hunger and Sleep screens the next Update returns the
    /// character to idle.
    /// </summary>
    public void Dance()
    {
        animator.Play("dance1");
    }

    void RandomRoomAnimations()
    {
        timeSinceLastRoomAnimation += Time.deltaTime;
        if (timeSinceLastRoomAnimation > roomAnimationCooldown)
        {
            // The timer also resets on screens with no room animations, so those screens wait a
            // further 14 s.
            timeSinceLastRoomAnimation = 0f;
            model.SetActive(true);
            if (uiManager.GetCurrentMainScreenName() == "HappyScreen")
            {
                // The room animations start from the world origin rather than from a screen pose.
                transform.position = Vector3.zero;
                animator.Play(livingroomAnimations[Random.Range(0, livingroomAnimations.Length)]);
            }
            else if (uiManager.GetCurrentMainScreenName() == "HungerScreen")
            {
                transform.position = Vector3.zero;
                animator.Play(kitchenAnimations[Random.Range(0, kitchenAnimations.Length)]);
            }
            else if (uiManager.GetCurrentMainScreenName() == "SleepScreen")
            {
                transform.position = Vector3.zero;
                animator.Play(bedroomAnimations[Random.Range(0, bedroomAnimations.Length)]);
            }
        }
    }
}

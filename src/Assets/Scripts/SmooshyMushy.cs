/*
 * Drives a virtual pet's animation, sound and reactions as a state machine run every frame. Awake
 * reads the active scene name, sets the mode string and configures transform, collider and input
 * components to match. Each Update first recomputes defaultState from the meters, the tutorial
 * step and the current UI screen. StateUpdate then picks a state from face expressions, squishing,
 * taps, the wardrobe screen or defaultState, and passes it to SetState. SetState maps each state
 * to an animator clip and flags, and RunState cross-fades the animator and costume, plays sounds
 * and times one-shot states back to a resting state. Ambient sound timing, lerped rotation,
 * costume swapping and trampoline-game bounces hang off the same component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SmooshyMushy : MonoBehaviour {

    [SerializeField]
    private GameObject smooshyModel;

    [SerializeField]
    private GameObject tongue;

    /// <summary>
    /// Found among the children, so it is the model's animator rather than one on this object;
    /// SetCostume reads its layer 0 to sync a new costume.
    /// </summary>
    private Animator animator;
    private Squishable squishable;
    private PinchZoom pinchZoom;
    private TouchAndDrag touchAndDrag;
    [HideInInspector]
    public SmooshyState state;
    /// <summary>
    /// Seconds spent in the current non-looping state. RunState zeroes it on entry and on expiry
    /// and adds Time.deltaTime on each call.
    /// </summary>
    private float stateTimer;
    /// <summary>
    /// One-shot flag: StateUpdate clears it when it starts the Wardrobe animation, so the animation
    /// plays once for each time the flag is true.
    /// </summary>
    private bool playWardrobeAnimation = true;
    private string mode; //"Selfie", "SelfieAR", "AR", "Default"
    /// <summary>
    /// Set through SetIsInTrampolineGame; OnCollisionEnter ignores all collisions while it is
    /// false.
    /// </summary>
    private bool isInTrampolineGame;
    /// <summary>
    /// RotateTo stores the target Euler angles and speed here and raises rotating; Update lerps
    /// toward them and clears the flag on arrival.
    /// </summary>
    private Vector3 targetRotation;
    private float rotationSpeed;
    private bool rotating;
    [SerializeField]
    private ParticleSystem crumbs;
    private MeterManager meterManager;
    /// <summary>
    /// Resting state chosen every frame by UpdateDefaultState. StateUpdate falls back to it, and in
    /// scn_master timed states return to it instead of their own return state.
    /// </summary>
    private SmooshyState defaultState;
    private GameObject costume;
    /// <summary>
    /// Posture of the last state run, set on every RunState call. StateUpdate uses it to choose
    /// Squishing or SquishingSit, and SetSquishState passes it to squishable before the new posture
    /// is stored.
    /// </summary>
    private bool isStanding;
    private UIManager uiManager;
    /// <summary>
    /// Set when a tap on HappyScreen makes the pet stand up; from then on UpdateDefaultState stops
    /// choosing sitting variants on that screen.
    /// </summary>
    private bool isStandingInHappyScreen;
    /// <summary>
    /// Countdown in seconds to the next ambient sound. Zero or less means none is scheduled, and
    /// Update only counts down while it is positive.
    /// </summary>
    private float timeToNextSound;
    private const float MIN_TIME_TO_NEXT_SOUND = 5.0f;
    private const float MAX_TIME_TO_NEXT_SOUND = 7.0f;
    private bool didFinishDance;
    /// <summary>
    /// One-shot flag written by SetState and cleared by RunState once a transition has used it, so
    /// a forced restart applies to a single cross-fade.
    /// </summary>
    private bool restartAnim;
    private Projector projector;
    private SmooshyManager smooshyManager;
    /// <summary>
    /// Last resting or voiced state whose sound was played. TryToPlaySound compares against it so
    /// re-entering the same state does not repeat the voice line.
    /// </summary>
    private SmooshyState lastStateSoundPlayed;


    // Use this for initialization
    void Awake ()
    {
        animator = transform.GetComponentInChildren<Animator>();
        squishable = GetComponent<Squishable>();
        pinchZoom = GetComponent<PinchZoom>();
        touchAndDrag = GetComponent<TouchAndDrag>();
        // Needs AppManager.instance to exist before this Awake runs.
        meterManager = AppManager.instance.GetMeterManager();
        projector = transform.GetComponentInChildren<Projector>();

        // The tongue starts hidden; only ShowTongue turns it back on.
        if (tongue)
            tongue.SetActive(false);

        // The scene name alone decides the mode, and the mode string is compared later in
        // StateUpdate, TryToPlaySound, GetIsTapped and SetCostume.
        if(SceneManager.GetActiveScene().name == "scn_misc_selfie")
        {
            // Selfie mode turns squishing off, lowers the model by 0.27 and recentres the
            // collider. It scales the pet to 4, turns it 180 degrees about Y and lets pinch zoom
            // scale it between 3 and 6 around that start.
            mode = "Selfie";
            squishable.enabled = false;
            smooshyModel.transform.localPosition = new Vector3(0.0f, -0.27f, 0.0f);
            GetComponent<SphereCollider>().center = new Vector3(0.0f, 0.0f, 0.0f);
            transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
            transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
            transform.position = new Vector3(0.0f, -2.0f, -2.0f);
            pinchZoom.targetObject = gameObject;
            pinchZoom.minScale = 3.0f;
            pinchZoom.maxScale = 6.0f;
        }
        else if (SceneManager.GetActiveScene().name == "scn_misc_ar-selfie")
        {
            // AR selfie: every input component is off and the pet is parented to the main camera,
            // so it holds a fixed spot in view. StateUpdate then drives it from face expressions
            // only.
            mode = "SelfieAR";
            touchAndDrag.enabled = false;
            pinchZoom.enabled = false;
            squishable.enabled = false;
            transform.parent = Camera.main.transform;
            transform.localScale = new Vector3(0.09f, 0.09f, 0.09f);
            transform.localRotation = Quaternion.Euler(new Vector3(-12.0f, 172.0f, 0.0f));
            transform.localPosition = new Vector3(-0.02f, -0.12f, 0.2f);
        }
        else if(SceneManager.GetActiveScene().name == "scn_misc_ar-smooshy")
        {
            // AR mode leaves both input components disabled here. It still gives pinch zoom this
            // object as target with a 2 to 6 scale range, ready for when pinch zoom is enabled.
            mode = "AR";
            touchAndDrag.enabled = false;
            pinchZoom.enabled = false;
            pinchZoom.targetObject = gameObject;
            pinchZoom.minScale = 2.0f;
            pinchZoom.maxScale = 6.0f;
        }
        else
        {
            mode = "Default";
            touchAndDrag.enabled = false;
            pinchZoom.enabled = false;
        }

        // Enters Idle through the normal SetState path, so the animator and sound setup for it run
        // as for any other transition.
        SetState(SmooshyState.Idle);

        // RunState and TryToPlaySound route all sound playback through this manager.
        smooshyManager = AppManager.instance.GetSmooshyManager();
    }

    private void Test()
    {
        SetInvisible(true);
    }

    private void Test2()
    {
        SetInvisible(false);
    }

    // Update is called once per frame
    void Update ()
    {
        // The default state is refreshed before StateUpdate so this frame's choice of state sees
        // current meter and screen values.
        UpdateDefaultState();

        StateUpdate();

        // Ambient sound: when the countdown reaches zero, a forced TryToPlaySound replays the
        // current state's sound even if it already played. TryToPlaySound then reschedules or
        // clears the countdown itself, overriding the 5 to 7 second value set just before.
        if(timeToNextSound > 0.0f)
        {
            timeToNextSound -= Time.deltaTime;
            if(timeToNextSound <= 0.0f)
            {
                timeToNextSound = UnityEngine.Random.Range(MIN_TIME_TO_NEXT_SOUND, MAX_TIME_TO_NEXT_SOUND);
                TryToPlaySound(true);
            }
        }

        if (rotating)
        {
            // Each frame moves a fraction Time.deltaTime * rotationSpeed of the remaining Euler
            // distance; with speed 5 at 60 fps that is about 8% per frame. Within 0.1 degrees it
            // snaps exactly to the target and stops.
            if(Vector3.Distance(transform.localEulerAngles, targetRotation) > 0.1f)
            {
                transform.localEulerAngles = Vector3.Lerp(transform.localRotation.eulerAngles, targetRotation, Time.deltaTime * rotationSpeed);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(targetRotation);
                rotating = false;
            }
        }
    }


    /// <summary>
    /// Passing true hides the projector and each direct child of the model, and forwards the same
    /// flag to the costume. Passing false reverses all three.
    /// </summary>
    public void SetInvisible(bool b)
    {
        projector.enabled = !b;
        foreach(Transform child in smooshyModel.transform)
        {
            child.gameObject.SetActive(!b);
        }

        if (costume)
        {
            costume.GetComponent<Costume>().SetInvisible(b);
        }
    }

    public void SetUiManager(UIManager ui)
    {
        uiManager = ui;
    }

    private void StateUpdate()
    {
        // Face expressions are checked in priority order, tongue then smile then frown, else
        // IdleSit. Calling SetState every frame is cheap because looping states only transition
        // when the state actually changes.
        if (mode == "SelfieAR")
        {
            if (MyUnityARFaceMeshManager.instance.GetExpressionDetector().GetIsTongue())
            {
                //Tongue
                SetState(SmooshyState.TongueOutSit);
            }
            else if (MyUnityARFaceMeshManager.instance.GetExpressionDetector().GetIsSmile())
            {
                //Smile
                SetState(SmooshyState.HappyLoopSit);
            }
            else if (MyUnityARFaceMeshManager.instance.GetExpressionDetector().GetIsFrown())
            {
                //Frown
                SetState(SmooshyState.UnhappySit);
            }
            else
            {
                //Nothing
                SetState(SmooshyState.IdleSit);
            }
        }
        else
        {
            // During the tutorial, squishing is allowed only on steps 12 to 14.
            // PlayerPrefs.GetString returns an empty string for a missing key, so this branch runs
            // only when the key holds exactly "false".
            if (uiManager && PlayerPrefs.GetString("TutorialCompleted") == "false")
            {
                if (uiManager.tutorialManager.GetCurrentTutorialStep() == 12 || uiManager.tutorialManager.GetCurrentTutorialStep() == 13 || uiManager.tutorialManager.GetCurrentTutorialStep() == 14)
                {
                    squishable.enabled = true;
                }
                else
                {
                    squishable.enabled = false;
                }
            }

            if (squishable.enabled)
            {
                // The costume's squish blends copy the body's every frame so the costume deforms
                // with it.
                if (costume)
                {
                    costume.GetComponent<Costume>().SetSquishFromTopBlend(squishable.GetSquishFromTopBlend());
                    costume.GetComponent<Costume>().SetSquishFromTopWhileSittingBlend(squishable.GetSquishFromTopWhileSittingBlend());
                }

                // While squished, the squish animation wins over taps, the wardrobe and the
                // default state, because the early return skips the rest of this frame.
                if (squishable.GetIsBeingSquished())
                {
                    if (isStanding)
                    {
                        SetState(SmooshyState.Squishing);
                    }
                    else
                    {
                        SetState(SmooshyState.SquishingSit);
                    }
                    return;
                }
                else
                {
                    // On release, a squish state is replaced at once by the resting default
                    // instead of waiting for a timer.
                    if (state == SmooshyState.Squishing || state == SmooshyState.SquishingSit)
                    {
                        SetState(defaultState);
                        return;
                    }
                }
            }

            if (GetIsTapped())
            {
                // On HappyScreen a tap makes the pet stand and play Happy, unless the default is a
                // tired, hungry or unhappy state; it also latches isStandingInHappyScreen.
                // Otherwise the tap maps each resting state to its touch reaction, and any other
                // state ignores the tap and falls through.
                if (uiManager && uiManager.GetCurrentMainScreenName() == "HappyScreen" && defaultState != SmooshyState.Tired && defaultState != SmooshyState.TiredSit && defaultState != SmooshyState.Hungry && defaultState != SmooshyState.HungrySit && defaultState != SmooshyState.UnhappyLoop && defaultState != SmooshyState.UnhappySit)
                {
                    SetState(SmooshyState.Happy);
                    isStandingInHappyScreen = true;
                    return;
                }
                else
                {
                    if (state == SmooshyState.IdleSit)
                    {
                        SetState(SmooshyState.HappySit);
                        return;
                    }
                    else if (state == SmooshyState.Idle)
                    {
                        SetState(SmooshyState.Happy);
                        return;
                    }
                    else if (state == SmooshyState.Tired)
                    {
                        SetState(SmooshyState.TiredTouch);
                        return;
                    }
                    else if (state == SmooshyState.Hungry)
                    {
                        SetState(SmooshyState.HungryTouch);
                        return;
                    }
                    else if (state == SmooshyState.UnhappyLoop)
                    {
                        SetState(SmooshyState.UnhappyTouch);
                        return;
                    }
                    else if (state == SmooshyState.TiredSit)
                    {
                        SetState(SmooshyState.TiredSitTouch);
                        return;
                    }
                    else if (state == SmooshyState.HungrySit)
                    {
                        SetState(SmooshyState.HungrySitTouch);
                        return;
                    }
                    else if (state == SmooshyState.UnhappySit)
                    {
                        SetState(SmooshyState.UnhappySitTouch);
                        return;
                    }
                }
            }

            // Entering the customization screen plays the wardrobe animation once while
            // playWardrobeAnimation is true.
            if (uiManager && uiManager.GetCurrentMainScreenName() == "CustomizationScreen" && playWardrobeAnimation)
            {
                SetState(SmooshyState.Wardrobe);
                playWardrobeAnimation = false;
                return;
            }

            // In scn_master only resting states are swapped for a changed default, so one-shot
            // reactions such as Happy or Eating are never cut short here.
            if (SceneManager.GetActiveScene().name == "scn_master")
            {
                if(state == SmooshyState.Idle || state == SmooshyState.IdleSit || state == SmooshyState.Sleeping || state == SmooshyState.TiredSit || state == SmooshyState.UnhappySit
                    || state == SmooshyState.HungrySit || state == SmooshyState.Tired || state == SmooshyState.UnhappyLoop || state == SmooshyState.Hungry)
                {
                    if (defaultState != state)
                    {
                        SetState(defaultState);
                        return;
                    }
                }
            }

            // Re-running the current state every frame matters: for non-looping states this call
            // is what advances stateTimer in RunState and ends the state on time.
            SetState(state);
        }
    }

    /// <summary>
    /// Checks in strict priority: sleeping, waking, customization screen, tutorial, then sleep,
    /// hunger and happiness below 20 percent, then scene. For example, sleep 50, hunger 10 and
    /// happiness 5 gives Hungry, because hunger is checked before happiness.
    /// </summary>
    private void UpdateDefaultState()
    {
        if (meterManager.IsSleeping())
        {
            // FallingAsleep is started only on the frame sleep begins. defaultState becomes
            // Sleeping right after, so later frames do not restart it, and in scn_master
            // FallingAsleep ends in defaultState, which is Sleeping.
            if(defaultState != SmooshyState.Sleeping)
            {
                SetState(SmooshyState.FallingAsleep);
            }

            defaultState = SmooshyState.Sleeping;
        }
        else if(meterManager.IsSleeping() == false && defaultState == SmooshyState.Sleeping)
        {
            // On waking, the pet plays WakingUp for 1.24 s and then settles into the sitting idle
            // default.
            defaultState = SmooshyState.IdleSit;
            SetState(SmooshyState.WakingUp);
        }
        else if(uiManager && uiManager.GetCurrentMainScreenName() == "CustomizationScreen")
        {
            defaultState = SmooshyState.Idle;
        }
        else if(PlayerPrefs.GetString("TutorialCompleted") == "false")
        {
            // Tutorial step map: 7 to 11 IdleSit, 15 Tired, 16 to 21 TiredSit, 22 IdleSit, any
            // other step Idle. Without a uiManager the previous default is kept.
            if(uiManager)
            {
                if(uiManager.tutorialManager.GetCurrentTutorialStep() >= 7 && uiManager.tutorialManager.GetCurrentTutorialStep() <= 11)
                {
                    defaultState = SmooshyState.IdleSit;
                }
                else if (uiManager.tutorialManager.GetCurrentTutorialStep() == 15)
                {
                    defaultState = SmooshyState.Tired;
                }
                else if (uiManager.tutorialManager.GetCurrentTutorialStep() >= 16 && uiManager.tutorialManager.GetCurrentTutorialStep() <= 21)
                {
                    defaultState = SmooshyState.TiredSit;
                }
                else if(uiManager.tutorialManager.GetCurrentTutorialStep() == 22)
                {
                    defaultState = SmooshyState.IdleSit;
                }
                else
                {
                    defaultState = SmooshyState.Idle;
                }
            }
        }
        else if (meterManager.GetSleepPercentage() < 20)
        {
            if(uiManager)
            {
                // Sitting variants are used on the hunger and sleep screens, and on the happy
                // screen until a tap has stood the pet up. The same screen test repeats for the
                // hunger, happiness and idle branches below.
                if(uiManager.GetCurrentMainScreenName() == "HungerScreen" || uiManager.GetCurrentMainScreenName() == "SleepScreen" || (uiManager.GetCurrentMainScreenName() == "HappyScreen" && !isStandingInHappyScreen))
                {
                    defaultState = SmooshyState.TiredSit;
                }
                else
                {
                    defaultState = SmooshyState.Tired;
                }
            }
            else
            {
                // Without a UI manager, as in the non-master scenes, the standing variant is
                // always chosen.
                defaultState = SmooshyState.Tired;
            }
        }
        else if(meterManager.GetHungerPercentage() < 20)
        {
            if (uiManager)
            {
                if (uiManager.GetCurrentMainScreenName() == "HungerScreen" || uiManager.GetCurrentMainScreenName() == "SleepScreen" || (uiManager.GetCurrentMainScreenName() == "HappyScreen" && !isStandingInHappyScreen))
                {
                    defaultState = SmooshyState.HungrySit;
                }
                else
                {
                    defaultState = SmooshyState.Hungry;
                }
            }
            else
            {
                defaultState = SmooshyState.Hungry;
            }
        }
        else if(meterManager.GetSmooshyHappinessPercentage() < 20)
        {
            if (uiManager)
            {
                if (uiManager.GetCurrentMainScreenName() == "HungerScreen" || uiManager.GetCurrentMainScreenName() == "SleepScreen" || (uiManager.GetCurrentMainScreenName() == "HappyScreen" && !isStandingInHappyScreen))
                {
                    defaultState = SmooshyState.UnhappySit;
                }
                else
                {
                    defaultState = SmooshyState.UnhappyLoop;
                }
            }
            else
            {
                defaultState = SmooshyState.UnhappyLoop;
            }
        }
        else if (SceneManager.GetActiveScene().name == "scn_master")
        {
            if(uiManager)
            {
                if (uiManager.GetCurrentMainScreenName() == "HungerScreen" || uiManager.GetCurrentMainScreenName() == "SleepScreen" || (uiManager.GetCurrentMainScreenName() == "HappyScreen" && !isStandingInHappyScreen))
                {
                    defaultState = SmooshyState.IdleSit;
                }
                else
                {
                    defaultState = SmooshyState.Idle;
                }
            }
            else
            {
                defaultState = SmooshyState.Idle;
            }
        }
        else
        {
            defaultState = SmooshyState.Idle;
        }
    }

    /// <summary>
    /// Each case passes RunState the clip name, whether squishing is allowed, whether the pose is
    /// standing and whether it loops. Timed states also pass the state to return to and how many
    /// seconds they last, while looping states ignore those two. A value with no case only logs and
    /// leaves the current state running.
    /// </summary>
    public void SetState(SmooshyState s, bool _restartAnim = false)
    {
        // Stored before the switch so RunState reads it during the same call.
        restartAnim = _restartAnim;
        switch(s)
        {
            case SmooshyState.Idle:
                RunState(SmooshyState.Idle, "idle", true, true, true, SmooshyState.Idle);
                break;
            case SmooshyState.IdleSit:
                RunState(SmooshyState.IdleSit, "sitIdle", true, false, true, SmooshyState.Idle);
                break;
            case SmooshyState.Squishing:
                RunState(SmooshyState.Squishing, "squashStruggle", true, true, true);
                break;
            case SmooshyState.SquishingSit:
                RunState(SmooshyState.SquishingSit, "struggleSit", true, false, true);
                break;
            case SmooshyState.Happy:
                // Happy lasts 2 s and then returns to Idle, or to defaultState when in scn_master.
                RunState(SmooshyState.Happy, "happy", false, true, false, SmooshyState.Idle, 2.0f);
                break;
            case SmooshyState.HappySit:
                RunState(SmooshyState.HappySit, "happySit", false, false, false, SmooshyState.IdleSit, 1.2f);
                break;
            case SmooshyState.Unhappy:
                RunState(SmooshyState.Unhappy, "unhappyStart", false, true, false, SmooshyState.UnhappyLoop, 6.23f);
                break;
            case SmooshyState.UnhappyLoop:
                RunState(SmooshyState.UnhappyLoop, "unhappyLoop", true, true, true);
                break;
            case SmooshyState.Tired:
                RunState(SmooshyState.Tired, "tired", true, true, true);
                break;
            case SmooshyState.Sleeping:
                // Sleeping loops in a sitting pose with squishing disabled.
                RunState(SmooshyState.Sleeping, "sleeping", false, false, true);
                break;
            case SmooshyState.Eating:
                RunState(SmooshyState.Eating, "eat", false, true, false, SmooshyState.Idle, 1.14f);
                break;
            case SmooshyState.Full:
                RunState(SmooshyState.Full, "full", false, true, false, SmooshyState.Idle, 3.19f);
                break;
            case SmooshyState.WakingUp:
                RunState(SmooshyState.WakingUp, "awake", false, false, false, SmooshyState.IdleSit, 1.24f);
                break;
            case SmooshyState.JumpAR:
                RunState(SmooshyState.JumpAR, "jumpAR", false, true, false, SmooshyState.Idle, 1.24f);
                break;
            case SmooshyState.WrongAR:
                RunState(SmooshyState.WrongAR, "wrongAR", false, true, false, SmooshyState.Idle, 4.28f);
                break;
            case SmooshyState.WaveAR:
                RunState(SmooshyState.WaveAR, "waveAR", false, true, false, SmooshyState.Idle, 4.07f);
                break;
            case SmooshyState.EatSit:
                RunState(SmooshyState.EatSit, "eatSit", false, false, false, SmooshyState.IdleSit, 3.04f);
                break;
            case SmooshyState.EatingAR:
                RunState(SmooshyState.EatingAR, "AREating", false, true, false, SmooshyState.Idle, 3.09f);
                break;
            case SmooshyState.FallingAsleep:
                // FallingAsleep chains into Sleeping after 1.28 s outside scn_master; in
                // scn_master defaultState is already Sleeping at that point.
                RunState(SmooshyState.FallingAsleep, "fallingAsleep", false, false, false, SmooshyState.Sleeping, 1.28f);
                break;
            case SmooshyState.TiredSit:
                RunState(SmooshyState.TiredSit, "tiredSit", true, false, true);
                break;
            case SmooshyState.ThrowAR:
                RunState(SmooshyState.ThrowAR, "throwAR", false, true, false, SmooshyState.Idle, 1.04f);
                break;
            case SmooshyState.Hungry:
                RunState(SmooshyState.Hungry, "hungry", true, true, true);
                break;
            case SmooshyState.HungrySit:
                RunState(SmooshyState.HungrySit, "hungrySit", true, false, true);
                break;
            case SmooshyState.UnhappySit:
                RunState(SmooshyState.UnhappySit, "unhappySit", true, false, true);
                break;
            case SmooshyState.TongueOutSit:
                RunState(SmooshyState.TongueOutSit, "tongueOutSit", false, false, true);
                break;
            case SmooshyState.HappyLoopSit:
                RunState(SmooshyState.HappyLoopSit, "happyLoopSit", false, false, true);
                break;
            case SmooshyState.Dance1:
                // The longest timed state at 16.1 s. On finishing in scn_master it raises
                // didFinishDance for GetDidFinishDance.
                RunState(SmooshyState.Dance1, "dance1", false, true, false, SmooshyState.Idle, 16.1f);
                break;
            case SmooshyState.LootBox:
                RunState(SmooshyState.LootBox, "lootBox", false, true, false, SmooshyState.Idle, 4.08f);
                break;
            case SmooshyState.HungryTouch:
                RunState(SmooshyState.HungryTouch, "hungryTouch", false, true, false, SmooshyState.Idle, 2.28f);
                break;
            case SmooshyState.TiredTouch:
                RunState(SmooshyState.TiredTouch, "tiredTouch", false, true, false, SmooshyState.Idle, 1.24f);
                break;
            case SmooshyState.UnhappyTouch:
                RunState(SmooshyState.UnhappyTouch, "unhappyTouch", false, true, false, SmooshyState.Idle, 2.2f);
                break;
            case SmooshyState.Wardrobe:
                RunState(SmooshyState.Wardrobe, "wardrobe1", false, true, false, SmooshyState.Idle, 1.13f);
                break;
            case SmooshyState.WrongSit:
                RunState(SmooshyState.WrongSit, "wrongSit", false, false, false, SmooshyState.Idle, 4.05f);
                break;
            case SmooshyState.TiredSitTouch:
                // The sitting touch reactions return to the standing Idle outside scn_master.
                RunState(SmooshyState.TiredSitTouch, "tiredSitTouch", false, false, false, SmooshyState.Idle, 1.24f);
                break;
            case SmooshyState.HungrySitTouch:
                RunState(SmooshyState.HungrySitTouch, "hungrySitTouch", false, false, false, SmooshyState.Idle, 2.2f);
                break;
            case SmooshyState.UnhappySitTouch:
                RunState(SmooshyState.UnhappySitTouch, "unhappySitTouch", false, false, false, SmooshyState.Idle, 1.23f);
                break;
            default:
                Debug.Log("smooshy default");
                break;
        }
    }

    private void RunState(SmooshyState s, string anim, bool canSquish, bool _isStanding, bool isLooping, SmooshyState returnState = SmooshyState.Idle, float stateDuration = 0.0f)
    {
        if(isLooping)
        {
            // Work happens only on entering a new state or on a forced restart. Repeated per-frame
            // calls for the same looping state only refresh posture and tongue.
            if (state != s || restartAnim)
            {
                float transitionDuration = 0.0f;
                // squishable receives the posture of the state being left, since isStanding is
                // updated only after this block.
                SetSquishState();
                SetCanSquish(canSquish);
                // Switching between the sitting and standing form of the same mood cuts instantly
                // and skips the sound, so a posture change does not replay the voice line; other
                // changes blend over 0.04 s and try a sound.
                if (ChangingFromSittingToStanding(s, state) == false)
                {
                    state = s;
                    TryToPlaySound();
                    transitionDuration = 0.04f;
                }
                else
                {
                    state = s;
                    transitionDuration = 0.0f;
                }
                // The squish sound starts on entering a squish state, and any other looping state
                // stops the squish loop.
                if (state == SmooshyState.Squishing || state == SmooshyState.SquishingSit)
                {
                    smooshyManager.PlaySound("squish");
                }
                else
                {
                    smooshyManager.StopSquishLoop();
                }
                // A forced restart replays the clip from its start at normalized time 0 on the
                // default layer. Otherwise CrossFade continues the clip from wherever Unity
                // resumes it.
                if (restartAnim)
                {
                    animator.CrossFade(anim, transitionDuration, -1, 0.0f);
                }
                else
                {
                    animator.CrossFade(anim, transitionDuration);
                }

                // The costume gets the same clip, blend time and restart flag so it moves in step
                // with the body.
                if (costume)
                {
                    costume.GetComponent<Costume>().SetAnimation(anim, transitionDuration, restartAnim);
                }

                restartAnim = false;
            }
            isStanding = _isStanding;

            // The tongue stays visible only in TongueOutSit; every other looping state hides it.
            if (state != SmooshyState.TongueOutSit)
            {
                ShowTongue(false);
            }
        }
        else
        {
            // Timed states share the entry steps above, plus a reset of stateTimer and crumbs that
            // play on entering EatingAR.
            if (state != s || restartAnim)
            {
                float transitionDuration = 0.0f;
                SetSquishState();
                SetCanSquish(canSquish);
                stateTimer = 0.0f;
                if (s == SmooshyState.EatingAR && crumbs)
                {
                    crumbs.Play();
                }

                // Every pair this check matches is made of looping states, so here it is always
                // false. Timed states therefore always blend over 0.04 s and try a sound.
                if (ChangingFromSittingToStanding(s, state) == false)
                {
                    state = s;
                    TryToPlaySound();
                    transitionDuration = 0.04f;
                }
                else
                {
                    state = s;
                    transitionDuration = 0.0f;
                }
                if (restartAnim)
                {
                    animator.CrossFade(anim, transitionDuration, -1, 0.0f);
                }
                else
                {
                    animator.CrossFade(anim, transitionDuration);
                }

                if (costume)
                {
                    costume.GetComponent<Costume>().SetAnimation(anim, transitionDuration, restartAnim);
                }

                restartAnim = false;
            }

            isStanding = _isStanding;
            // Time advances only when this runs, which relies on StateUpdate calling SetState each
            // frame. At 60 fps, Happy's 2.0 s ends after about 120 calls.
            stateTimer += Time.deltaTime;
            // The loot box state brings the model back into view once 1.5 s have passed.
            if(state == SmooshyState.LootBox && stateTimer > 1.5f)
            {
                SetInvisible(false);
            }
            // On expiry, scn_master returns to the live default state and other scenes return to
            // the fixed returnState. The nested SetState starts that state in the same frame.
            if (stateTimer >= stateDuration)
            {
                stateTimer = 0.0f;
                if (SceneManager.GetActiveScene().name == "scn_master")
                {
                    if(state == SmooshyState.Dance1)
                    {
                        didFinishDance = true;
                    }
                    SetState(defaultState);
                }
                else
                {
                    SetState(returnState);
                }
            }
        }
    }

    /// <summary>
    /// Called when a squish reaches its full depth. In the tutorial, steps 12 and 13 advance at
    /// once. Step 14 disables touching and advances after a 1 s delay; Invoke finds that method by
    /// its name string, so the string and the method name must stay equal.
    /// </summary>
    public void OnFullSquish()
    {
        Debug.Log("OnFullSquish");
        if (uiManager)
        {
            if (PlayerPrefs.GetString("TutorialCompleted") == "false")
            {
                if (uiManager.tutorialManager.GetCurrentTutorialStep() == 12 || uiManager.tutorialManager.GetCurrentTutorialStep() == 13)
                {
                    uiManager.tutorialManager.NextTutorialStep();
                }
                else if (uiManager.tutorialManager.GetCurrentTutorialStep() == 14)
                {
                    squishable.SetTouchingEnabled(false);
                    Invoke("OnLastTutorialSquish", 1.0f);
                }
            }

            // Happiness rises by 3 only when a UI manager is set, so full squishes in scenes
            // without one change no meter.
            AppManager.instance.GetMeterManager().IncreaseSmooshyHappiness(3);
        }
    }

    private void OnLastTutorialSquish()
    {
        uiManager.tutorialManager.NextTutorialStep();
    }

    public bool GetDidFinishDance()
    {
        return didFinishDance;
    }

    public void SetDidFinishDance(bool b)
    {
        didFinishDance = b;
    }

    /// <summary>
    /// Returns true in both directions, sitting to standing and standing to sitting, for the Tired,
    /// Unhappy, Idle and Hungry pairs. The state parameter hides the field of the same name.
    /// </summary>
    private bool ChangingFromSittingToStanding(SmooshyState s, SmooshyState state)
    {
        if(s == SmooshyState.Tired && state == SmooshyState.TiredSit || state == SmooshyState.Tired && s == SmooshyState.TiredSit ||
            s == SmooshyState.UnhappyLoop && state == SmooshyState.UnhappySit || state == SmooshyState.UnhappyLoop && s == SmooshyState.UnhappySit ||
            s == SmooshyState.Idle && state == SmooshyState.IdleSit || state == SmooshyState.Idle && s == SmooshyState.IdleSit ||
            s == SmooshyState.Hungry && state == SmooshyState.HungrySit || state == SmooshyState.Hungry && s == SmooshyState.HungrySit)
        {
            return true;
        }

        return false;
    }

    private void TryToPlaySound(bool forced = false)
    {
        // Sounds always play in the AR and selfie modes. In Default mode they play only when a UI
        // manager exists and reports no open pop-ups.
        if (mode == "AR" || mode == "SelfieAR" || mode == "Selfie" || (uiManager && uiManager.NoPopUpsOpen()))
        {
            bool playLoopingSound = false;
            // Resting moods schedule the next ambient sound 5 to 7 s ahead. Every other state,
            // including those not listed, clears the countdown so ambient sounds stop.
            switch (state)
            {
                case SmooshyState.Idle:
                case SmooshyState.Unhappy:
                case SmooshyState.Tired:
                case SmooshyState.TiredSit:
                case SmooshyState.Hungry:
                case SmooshyState.HungrySit:
                case SmooshyState.IdleSit:
                case SmooshyState.UnhappyLoop:
                    playLoopingSound = true;
                    break;
                case SmooshyState.HappySit:
                case SmooshyState.Sleeping:
                    playLoopingSound = false;
                    break;
            }

            if (playLoopingSound)
            {
                timeToNextSound = UnityEngine.Random.Range(MIN_TIME_TO_NEXT_SOUND, MAX_TIME_TO_NEXT_SOUND);
            }
            else
            {
                timeToNextSound = 0.0f;
            }

            // The voice line plays only on a change from lastStateSoundPlayed or when forced. For
            // example, Idle then TiredTouch yawns, and the return to Idle stays silent because
            // TiredTouch never replaced Idle as the last state.
            if (state != lastStateSoundPlayed || forced)
            {
                switch (state)
                {
                    case SmooshyState.Idle:
                    case SmooshyState.IdleSit:
                        smooshyManager.PlaySound("idle", 1.0f);
                        break;
                    case SmooshyState.Unhappy:
                    case SmooshyState.UnhappyLoop:
                    case SmooshyState.UnhappyTouch:
                    case SmooshyState.UnhappySitTouch:
                        smooshyManager.PlaySound("sad");
                        break;
                    case SmooshyState.Tired:
                    case SmooshyState.TiredSit:
                    case SmooshyState.TiredTouch:
                    case SmooshyState.TiredSitTouch:
                        smooshyManager.PlaySound("yawn");
                        break;
                    case SmooshyState.Hungry:
                    case SmooshyState.HungrySit:
                    case SmooshyState.HungryTouch:
                    case SmooshyState.HungrySitTouch:
                        smooshyManager.PlaySound("hungry");
                        break;
                    case SmooshyState.Eating:
                    case SmooshyState.EatSit:
                        smooshyManager.PlaySound("eatNom");
                        break;
                    case SmooshyState.Happy:
                    case SmooshyState.HappySit:
                    case SmooshyState.HappyLoopSit:
                        smooshyManager.PlaySound("happy");
                        break;
                    case SmooshyState.Wardrobe:
                        break;
                    case SmooshyState.WrongSit:
                        break;
                }

                // Squish, eating and touch-reaction states never become lastStateSoundPlayed, so
                // passing through them does not re-arm the resting state's sound.
                if (state != SmooshyState.Squishing && state != SmooshyState.SquishingSit && state != SmooshyState.Eating && state != SmooshyState.EatSit &&
                    state != SmooshyState.UnhappyTouch && state != SmooshyState.UnhappySitTouch && state != SmooshyState.HungryTouch && state != SmooshyState.HungrySitTouch &&
                    state != SmooshyState.TiredTouch && state != SmooshyState.TiredSitTouch)
                {
                    lastStateSoundPlayed = state;
                }
            }
        }
    }

    /// <summary>
    /// Both forwarding helpers do nothing while squishable is disabled, as in the selfie modes or
    /// the tutorial steps that block squishing.
    /// </summary>
    private void SetCanSquish(bool b)
    {
        if (squishable.enabled)
        {
            squishable.SetCanSquish(b);
        }
    }

    private void SetSquishState()
    {
        if (squishable.enabled)
        {
            squishable.SetIsStanding(isStanding);
        }
    }

    private bool GetIsTapped()
    {
        // Multi-touch gestures such as pinching, and the whole Selfie mode, never count as a tap.
        if (Input.touchCount > 1 || mode == "Selfie")
        {
            return false;
        }

        // A tap is a Fire1 release whose ray from the pointer hits an object first. The hit is
        // matched by name, not by instance, so any object sharing this name also counts, and
        // anything in front of the pet blocks the tap.
        if (Input.GetButtonUp("Fire1") && Camera.main)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.name == transform.name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void ShowTongue(bool b)
    {
        if (tongue)
        {
            tongue.SetActive(b);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Collisions matter only during the trampoline game, and both branches need an
        // ARSmooshyTrampolineController on the parent.
        if (isInTrampolineGame)
        {
            if (collision.transform.name == "GroundPlane")
            {
                Debug.Log("hit ground");
                transform.parent.GetComponent<ARSmooshyTrampolineController>().StopGame();
            }
            else if (collision.transform.tag == "Trampoline")
            {
                // Velocity is zeroed before the impulse so every bounce has the same strength
                // whatever the landing speed.
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                float x = 0.0f, z = 0.0f;

                //If too far away from center
                if (Vector3.Distance(new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z), Vector3.zero) > 2.0f)
                {
                    Vector3 vectorToCenter = Vector3.zero - new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z);
                    x = (vectorToCenter.normalized.x / 2.0f) + UnityEngine.Random.Range(-0.3f, 0.3f);
                    z = (vectorToCenter.normalized.z / 2.0f) + UnityEngine.Random.Range(-0.3f, 0.3f);
                    Debug.Log("hit trampoline return :" + Vector3.Distance(new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z), Vector3.zero));
                }
                else
                {
                    x = UnityEngine.Random.Range(-0.25f, 0.25f);
                    z = UnityEngine.Random.Range(-0.25f, 0.25f);
                    Debug.Log("hit trampoline normal :" + Vector3.Distance(new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z), Vector3.zero));
                }

                // The upward impulse is always 2.5; only the horizontal part varies. Each bounce
                // scores and lets the trampoline move again.
                GetComponent<Rigidbody>().AddForce(new Vector3(x, 2.5f, z), ForceMode.Impulse);
                transform.parent.GetComponent<ARSmooshyTrampolineController>().Scored();
                transform.parent.GetComponent<ARSmooshyTrampolineController>().SetCanMoveTrampoline(true);
            }
        }
    }

    public void SetIsInTrampolineGame(bool b)
    {
        isInTrampolineGame = b;
    }

    public void RotateTo(Vector3 targetRot, float speed)
    {
        targetRotation = targetRot;
        rotationSpeed = speed;
        rotating = true;
    }

    /// <summary>
    /// Any current costume is destroyed first; an id of 0 means no costume.
    /// </summary>
    public void SetCostume(int id)
    {
        Debug.Log("set costume: " + id);
        //Remove old costume
        if (costume)
        {
            Destroy(costume);
        }

        //If should show new one
        if (id != 0)
        {
            // The new costume is parented with a local offset matching the model, -0.27 in Selfie
            // mode, with unit scale and no rotation.
            costume = Instantiate(AppManager.instance.GetCostumeManager().GetCostumePrefab(id));
            costume.transform.parent = transform;
            if(mode == "Selfie")
            {
                costume.transform.localPosition = new Vector3(0.0f, -0.27f, 0.0f);
            }
            else
            {
                costume.transform.localPosition = Vector3.zero;
            }
            costume.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            costume.transform.localEulerAngles = Vector3.zero;

            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);   // gets the animation clip params from layer 0
            AnimatorClipInfo[] info = animator.GetCurrentAnimatorClipInfo(0);
            float time = info[0].clip.length * stateInfo.normalizedTime;   // computes the current animation time based on the params
            // Starts the costume on the body's current layer 0 clip at the same time so it joins
            // in step; this reads info[0], so a clip must be playing on layer 0.
            costume.GetComponent<Costume>().UpdateAnimation(info[0].clip.name, 0, time);
        }
    }
}

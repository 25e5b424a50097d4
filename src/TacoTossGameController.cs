/*
 * Runs a swipe-to-throw game in which each taco is flicked at a basket while a random side wind
 * pushes it. At each start the pooled tacos are copied into tacosList, and StartNewToss hands out
 * the next one. It also rolls a wind scaled by the score and matches the leaves, sound, pinwheel
 * and meter to it. Update waits for a tap to begin, then reads the swipe that throws the current
 * taco and adds wind while it flies. Tacos call back Hit when they score and StartNewToss when
 * their toss ends; the game ends once no tacos are left and the last one missed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TacoTossGameController : MiniGameController
{
    [SerializeField]
    private TextMeshProUGUI instText;
    [SerializeField]
    private TextMeshProUGUI tacosText;
    [SerializeField]
    private TextMeshPro windMeterTxt;
    [SerializeField]
    private SpriteRenderer basketBottom;
    [SerializeField]
    private SpriteRenderer windMeterImg;
    [SerializeField]
    private GameObject tacoPool;
    
    [SerializeField]
    private AudioSource throwAS;
    [SerializeField]
    private AudioSource basketAS;
    [SerializeField]
    private AudioSource[] windAS;
    [SerializeField]
    private AudioClip[] windClips;
    [SerializeField]
    private ParticleSystem leavesPSLeft;
    [SerializeField]
    private ParticleSystem leavesPSRight;
    [SerializeField]
    private WindZone windZone;

    /// <summary>
    /// Module structs cached in Start so StartNewToss can set the rate and lifetime of both leaf
    /// systems.
    /// </summary>
    private ParticleSystem.EmissionModule leavesEmissionRight;
    private ParticleSystem.EmissionModule leavesEmissionLeft;
    private ParticleSystem.MainModule leavesMainRight;
    private ParticleSystem.MainModule leavesMainLeft;
    private float targetLeavesPSRate;

    private bool isRunning;

    [SerializeField]
    private Transform pinwheelTop;
    private Vector2 startPos;
    private Vector2 endPos;
    private Vector2 direction;
    /// <summary>
    /// Non-zero only between a touch that began on a taco and its release; it gates the throw.
    /// </summary>
    private float touchTimeStart;
    private float windForce;
    private float pinwheelTargetSpeed;
    private float pinwheelCurrentSpeed;

    private const float throwForceMult = .35f;
    private const float zForce = -1000f;

    private TacoTossGameTaco[] tacosArray;
    private List<TacoTossGameTaco> tacosList;
    private TacoTossGameTaco currentTaco;

    private void Start()
    {
        StartMinigame("TacoToss",4);

        // Places the leaf emitters at the left and right edges, 15 world units times the aspect
        // ratio out; a ratio of 0.5625 puts them at about ±8.44.
        float screenAR = ((float)Screen.width / (float)Screen.height) * 15f;
        Vector3 left = leavesPSLeft.transform.position;
        left.x = -screenAR;
        leavesPSLeft.transform.position = left;
        Vector3 right = leavesPSRight.transform.position;
        right.x = screenAR;
        leavesPSRight.transform.position = right;

        leavesEmissionLeft = leavesPSLeft.emission;
        leavesEmissionRight = leavesPSRight.emission;
        leavesMainLeft = leavesPSLeft.main;
        leavesMainRight = leavesPSRight.main;

        AppManager.instance.GetAnalyticsManager().ReportMinigamePlayed(minigameName);
        // Each taco caches its Rigidbody, renderer and start position once here; Reset later moves
        // it back to that position.
        tacosArray = tacoPool.GetComponentsInChildren<TacoTossGameTaco>();
        for(int i = 0;i < tacosArray.Length; i++)
        {
            tacosArray[i].SetControllerAndInit(this);
        }
    }

    /// <summary>
    /// Refills the queue with every pooled taco, each reset to hidden, kinematic and at its start
    /// position.
    /// </summary>
    private void StartGame()
    {
        tacosList = new List<TacoTossGameTaco>();
        tacosList.AddRange(tacosArray);
        for(int i = 0; i < tacosList.Count; i++)
        {
            tacosList[i].Reset();
        }
        
    }

    private void Update()
    {
        if (!isRunning)
        {
            if (!miniGameCompleteScreen.activeInHierarchy && !keepPlayingScreen.activeInHierarchy && !quitScreen.activeInHierarchy && Input.GetButtonDown("Fire1"))
            {
                // A tap on a UI element does not start the game.
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0)) // To avoid to start the game on an UI button
                {
                    return;
                }

                instText.gameObject.SetActive(false);
                isRunning = true;
                this.SetScore(0);
                this.SetCones(0);
                StartGame();
                StartNewToss();
            }
        }
        else
        {
            UpdateWindCues();
            // A non-kinematic taco has been thrown and is flying.
            if (!currentTaco.IsKinematic())
            {
                // Once the thrown taco rises above y = 0, the basket bottom goes to order 11,
                // above the taco's order 5; StartNewToss sets it back to 0.
                if (basketBottom.sortingOrder == 0)
                {
                    if(currentTaco.transform.position.y > 0f)
                    {
                        basketBottom.sortingOrder = 11;
                    }
                }
                
                // Wind is added on every frame while the taco is in play; its first collision ends
                // that.
                if (currentTaco.InPlay())
                {
                    currentTaco.AddForce(Vector3.right * windForce);
                }
            }
            else if(currentTaco.IsKinematic() && Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    RaycastHit hit;
                    // The swipe counts only if it began on a collider tagged Taco.
                    if (Physics.Raycast(ray, out hit) && hit.transform.tag == "Taco")
                    {
                        touchTimeStart = Time.time;
                        startPos = touch.position;
                    }
                }
                else if (touch.phase == TouchPhase.Ended && touchTimeStart > 0f)
                {
                    touchTimeStart = 0f;

                    endPos = touch.position;
                    // Only the swipe's direction is used: its angle from the right axis sets the
                    // throw angle in the XY plane at a fixed 1500, and z is always 1000, so swipe
                    // length and speed do not change the strength.
                    direction = endPos - startPos;

                    float dir = Vector3.SignedAngle(direction, Vector3.right, Vector3.up);
                    Vector3 rot = Quaternion.AngleAxis(dir, Vector3.forward) * Vector3.right * 1500f;
                    rot.z = 1000f;
                    currentTaco.AddForce(rot);
                    throwAS.pitch = UnityEngine.Random.Range(.85f, 1.15f);
                    throwAS.Play();
                }
            }
        }
    }

    private void UpdateWindCues()
    {
        pinwheelCurrentSpeed = Mathf.Lerp(pinwheelCurrentSpeed, pinwheelTargetSpeed, Time.deltaTime*3f);
        pinwheelTop.Rotate(pinwheelTop.forward, pinwheelCurrentSpeed);
    }

    public void StartNewToss()
    {
        // A taco that scored is reset and thrown again without using up the queue; otherwise the
        // last queued taco is taken and the previous one drawn behind. With the queue empty and no
        // score, the game ends.
        if (tacosList.Count > 0 || (currentTaco != null && currentTaco.HasScored()))
        {
            if (currentTaco != null && currentTaco.HasScored())
            {
                currentTaco.Reset();
                currentTaco.gameObject.SetActive(true);
            }
            else
            {
                if(currentTaco!= null)
                {
                    currentTaco.ToBottomSortingOrder();
                }
                currentTaco = tacosList[tacosList.Count - 1];
                currentTaco.gameObject.SetActive(true);
                currentTaco.ToTopSortingOrder();
                tacosList.RemoveAt(tacosList.Count - 1);
                tacosText.text = tacosList.Count.ToString();
            }

            
            // The wind ceiling rises with the score: under 2 it is 5, from 6 to 9 it is 12, and
            // from 20 up it is 40.
            float maxPower = 5f;
            if(score >= 20)
            {
                maxPower = 40f;
            }
            else if (score >= 14)
            {
                maxPower = 30f;
            }
            else if (score >= 10)
            {
                maxPower = 18f;
            }
            else if (score >= 6)
            {
                maxPower = 12f;
            }
            else if (score >= 2)
            {
                maxPower = 8f;
            }

            windForce = UnityEngine.Random.Range(-maxPower, maxPower);
            windZone.windMain = windForce * 0.075f;

            // The leaf rate follows the wind's share of the ceiling, kept within 2..8, and
            // lifetime falls from 12 s at rate 2 to 3 s at rate 8; maxPower 12 with wind 3 gives
            // rate 2 and lifetime 12.
            float leavesPSrate = 8f * (Mathf.Abs(windForce) / maxPower);
            if(leavesPSrate > 8f)
            {
                leavesPSrate = 8f;
            }
            else if(leavesPSrate < 2f)
            {
                leavesPSrate = 2f;
            }
            
            leavesEmissionLeft.rateOverTime = leavesEmissionRight.rateOverTime = leavesPSrate;

            float startLifetime = 3f + (1f - ((leavesPSrate - 2f)/(8f-2f)))*9f;
            leavesMainLeft.startLifetime = leavesMainRight.startLifetime = startLifetime;

            // An idle wind source is used so a new gust does not cut off one still playing.
            AudioSource availableWindAS = GetAvailableWindAS();
            availableWindAS.clip = windClips[UnityEngine.Random.Range(0, windClips.Length)];
            availableWindAS.pitch = UnityEngine.Random.Range(.9f, 1.1f);
            availableWindAS.Play();

            // The meter shows ten times the wind rounded to one decimal: a wind of -3.47 rounds to
            // -3.5 and reads 35.
            float meterNum = Mathf.Abs((float)Math.Round(windForce, 1)) * 10f;
            windMeterTxt.text = meterNum.ToString();

            // The target spin is fixed from this frame's deltaTime and eased toward in
            // UpdateWindCues; the meter arrow points at 270° for wind to the right and 90°
            // otherwise.
            pinwheelTargetSpeed = -(windForce * 5f * Time.deltaTime);
            if(windForce > 0f)
            {
                windMeterImg.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
            }
            else
            {
                windMeterImg.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
            }

            basketBottom.sortingOrder = 0;
        }
        else
        {
            GameOver();
        }

    }

    public void PlayBasketAS()
    {
        basketAS.pitch = UnityEngine.Random.Range(.85f, 1.15f);
        basketAS.Play();
    }

    public void Hit()
    {
        // score is incremented first, then that new value is passed on.
        SetScore(score += 1);
        SetCones(score);
    }

    public void GameOver()
    {
        // The cone count awarded equals the taco score.
        iceCreamCones = score;
        instText.gameObject.SetActive(false);
        isRunning = false;
        OpenKeepPlayingScreen();
    }

    public override void Restart()
    {
        SetScore(0);
        SetCones(0);
        StartGame();
        StartNewToss();
        instText.gameObject.SetActive(false);
        isRunning = true;
        // Cleared so a touch that began before the restart cannot release a throw.
        touchTimeStart = 0f;
        base.Restart();
    }

    public override void KeepPlaying()
    {
        StartGame();
        StartNewToss();
        instText.gameObject.SetActive(false);
        isRunning = true;
        touchTimeStart = 0f;
        base.KeepPlaying();
    }

    private AudioSource GetAvailableWindAS()
    {
        for(int i = 0; i < windAS.Length; i++)
        {
            if (!windAS[i].isPlaying)
            {
                return windAS[i];
            }
        }

        // When every source is playing, the first one is reused.
        return windAS[0];
    }
}

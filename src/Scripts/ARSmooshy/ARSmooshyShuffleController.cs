/*
 * Runs a three-cone shuffle game around the placed smooshy. InitGame spawns three boxes under this
 * object, numbered 1 to 3 from left to right, and shrinks this object. StartGame closes the boxes,
 * hides the smooshy and makes seven random pairwise swaps, after which Update lets the player tap
 * a box. EndGame opens the picked box and counts box number 2 as the win. It then shows a random
 * message and smooshy reaction, opens all boxes and calls StopGame. DestroyGame stops all
 * coroutines, removes the boxes and scales this object back up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARSmooshyShuffleController : MonoBehaviour
{
    [SerializeField]
    private GameObject boxPrefab = null;
    [SerializeField]
    private GameObject gamePanel = null;
    [SerializeField]
    private GameObject shufflePanel = null;
    [SerializeField]
    private GameObject startButton = null;
    [SerializeField]
    private GameObject statusText = null;

    private GameObject smooshy = null;
    private GameObject box1 = null;
    private GameObject box2 = null;
    private GameObject box3 = null;

    private bool inGame = false;
    private int movesRemaining = 0;
    private bool canPick = false;
    private GameObject selectedBox = null;
    /// <summary>
    /// Only Start sets this, so just the first Swap after this component starts is forced to move
    /// box 2, not the first swap of every round.
    /// </summary>
    private bool isFirstSwap = false;

    /// <summary>
    /// Messages are chosen with Random.Range(0, Length), whose int upper bound is exclusive, so
    /// every index is valid.
    /// </summary>
    string[] correctStrings = { "Awesome!", "Way to Go!", "Amazing!" };
    string[] incorrectStrings = { "Too bad", "Try Again" };


    // Start is called before the first frame update
    void Start()
    {
        isFirstSwap = true;


    }

    // Update is called once per frame
    void Update()
    {
        if (inGame)
        {
            if (canPick)
            {
                // Picking happens on release and only while canPick is true. Game sets it after
                // the last swap, and it is cleared as soon as a box is hit, so one tap ends the
                // round.
                if (Input.GetButtonUp("Fire1"))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out RaycastHit hit))
                    {
                        if (hit.transform.tag == "Box")
                        {
                            canPick = false;
                            selectedBox = hit.transform.gameObject;
                            StartCoroutine("EndGame");
                        }
                    }
                }
            }

        }
    }


    public void InitGame()
    {
        AppManager.instance.GetAnalyticsManager().ReportARModeStarted("shuffle_cones");

        gamePanel.SetActive(false);

        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
        smooshy.GetComponent<SmooshyMushy>().RotateTo(new Vector3(0, 0, 0), 3f);
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Idle, false);
        AppManager.instance.GetUISoundsPlayer().StopMusic();

        box1 = Instantiate(boxPrefab);
        box1.GetComponent<ARSmooshyBox>().Init(this, 1);
        box1.transform.parent = transform;
        // Boxes sit 7 units apart in this object's space at scale 22, so their world size follows
        // this object's scale, which ScaleDown halves.
        box1.transform.localPosition = new Vector3(-7f, 0, 0);
        box1.transform.localRotation = Quaternion.Euler(0, 0, 0);
        box1.transform.localScale = new Vector3(22f, 22f, 22f);

        box2 = Instantiate(boxPrefab);
        box2.GetComponent<ARSmooshyBox>().Init(this, 2);
        box2.transform.parent = transform;
        box2.transform.localPosition = new Vector3(0f, 0, 0);
        box2.transform.localRotation = Quaternion.Euler(0, 0, 0);
        box2.transform.localScale = new Vector3(22f, 22f, 22f);

        box3 = Instantiate(boxPrefab);
        box3.GetComponent<ARSmooshyBox>().Init(this, 3);
        box3.transform.parent = transform;
        box3.transform.localPosition = new Vector3(7f, 0, 0);
        box3.transform.localRotation = Quaternion.Euler(0, 0, 0);
        box3.transform.localScale = new Vector3(22f, 22f, 22f);

        statusText.GetComponent<TMPro.TextMeshProUGUI>().text = string.Empty;

        // The shuffle panel, with its start button, appears only when ScaleDown finishes.
        StartCoroutine("ScaleDown");

    }

    IEnumerator ScaleDown()
    {
        float progress = 0.0f;
        Vector3 initialScale = new Vector3(.1f, .1f, .1f);
        Vector3 finalScale = new Vector3(.05f, .05f, .05f);
        float speed = 1.0f;

        // Progress rises by deltaTime each frame, so the scale goes from 0.1 to 0.05 in about one
        // second. The loop exits just past 1, which is why the final scale is set explicitly.
        while (progress <= 1.0f)
        {
            transform.localScale = Vector3.Lerp(initialScale, finalScale, progress);
            progress += Time.deltaTime * speed;
            yield return null;
        }

        transform.localScale = finalScale;
        shufflePanel.SetActive(true);
    }

    /// <summary>
    /// Mirrors ScaleDown, going from 0.05 back to 0.1 in about a second, and finishes by showing
    /// the game panel.
    /// </summary>
    IEnumerator ScaleUp()
    {
        float progress = 0.0f;
        Vector3 initialScale = new Vector3(.05f, .05f, .05f);
        Vector3 finalScale = new Vector3(.1f, .1f, .1f);
        float speed = 1.0f;

        while (progress <= 1.0f)
        {
            transform.localScale = Vector3.Lerp(initialScale, finalScale, progress);
            progress += Time.deltaTime * speed;
            yield return null;
        }

        transform.localScale = finalScale;
        gamePanel.SetActive(true);
    }

    public void StartGame()
    {
        inGame = true;
        canPick = false;
        startButton.SetActive(false);
        // Game spends these moves one per frame, so ten frames pass before the timed swaps start.
        movesRemaining = 10;
        statusText.GetComponent<TMPro.TextMeshProUGUI>().text = "Shuffling...";
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Idle, false);
        StartCoroutine("Game");
    }

    IEnumerator Game()
    {
        box1.GetComponent<ARSmooshyBox>().Close();
        box2.GetComponent<ARSmooshyBox>().Close();
        box3.GetComponent<ARSmooshyBox>().Close();

        // The boxes get 0.4 s to close before the smooshy is hidden.
        yield return new WaitForSeconds(0.4f);

        smooshy.SetActive(false);

        yield return new WaitForSeconds(0.6f);
        Debug.Log("move around start ");

        // Each pass only decrements and yields; no box moves here.
        while (movesRemaining > 0)
        {
            movesRemaining = movesRemaining - 1;
            Debug.Log("move");

            yield return null;
        }

        // Seven swaps one second apart, then one more second before picking is allowed; the
        // movement itself happens in ARSmooshyBox.MoveTo.
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        Swap();
        yield return new WaitForSeconds(1.0f);
        canPick = true;
        statusText.GetComponent<TMPro.TextMeshProUGUI>().text = "Pick a cone!";
        yield return true;
    }

    IEnumerator EndGame()
    {
        // The smooshy is moved to box2's local position so that it appears at the winning box when
        // that box opens. It is shown at once only if that box was picked.
        smooshy.transform.localPosition = box2.transform.localPosition;
        selectedBox.GetComponent<ARSmooshyBox>().Open();

        if(selectedBox.GetComponent<ARSmooshyBox>().GetBoxNumber() == 2)
        {
            smooshy.SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        // Box number 2 wins, whichever slot the swaps have left it in.
        if (selectedBox.GetComponent<ARSmooshyBox>().GetBoxNumber() == 2)
        {
            int rand = Random.Range(0, correctStrings.Length);
            statusText.GetComponent<TMPro.TextMeshProUGUI>().text = correctStrings[rand];

            smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.WaveAR, false);

        }
        else
        {
            // On a miss the smooshy is also revealed at box 2 before all the boxes open.
            smooshy.SetActive(true);


            int rand = Random.Range(0, incorrectStrings.Length);
            statusText.GetComponent<TMPro.TextMeshProUGUI>().text = incorrectStrings[rand];

            smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.WrongAR, false);

        }



        box1.GetComponent<ARSmooshyBox>().Open();
        box2.GetComponent<ARSmooshyBox>().Open();
        box3.GetComponent<ARSmooshyBox>().Open();

        yield return new WaitForSeconds(2f);

        // StopGame shows the start button again and keeps the boxes, so another round can start
        // from their current places.
        StopGame();
        yield return true;
    }


    /// <summary>
    /// Random.Range(1, 4) gives box 1, 2 or 3, and Random.Range(1, 3) gives 1 or 2, which selects
    /// one of the other two boxes. For box 1, a 1 means box 2 and a 2 means box 3. For box 2, a 1
    /// means box 1 and a 2 means box 3. For box 3, a 1 means box 1 and a 2 means box 2. The chosen
    /// pair are sent to each other's positions.
    /// </summary>
    void Swap()
    {
        int boxToMove = Random.Range(1, 4);
        int swapToBox = Random.Range(1, 3);

        if (isFirstSwap)
        {
            boxToMove = 2;
            isFirstSwap = false;
        }

        if (boxToMove == 1)
        {
            if (swapToBox == 1)
            {
                box1.GetComponent<ARSmooshyBox>().MoveTo(box2.transform.localPosition, false);
                box2.GetComponent<ARSmooshyBox>().MoveTo(box1.transform.localPosition, true);

            }
            else
            {
                box1.GetComponent<ARSmooshyBox>().MoveTo(box3.transform.localPosition, false);
                box3.GetComponent<ARSmooshyBox>().MoveTo(box1.transform.localPosition, true);

            }

        }
        else if (boxToMove == 2)
        {
            if (swapToBox == 1)
            {
                box2.GetComponent<ARSmooshyBox>().MoveTo(box1.transform.localPosition, false);
                box1.GetComponent<ARSmooshyBox>().MoveTo(box2.transform.localPosition, true);

            }
            else
            {
                box2.GetComponent<ARSmooshyBox>().MoveTo(box3.transform.localPosition, false);
                box3.GetComponent<ARSmooshyBox>().MoveTo(box2.transform.localPosition, true);
            }

        }

        else if (boxToMove == 3)
        {
            if (swapToBox == 1)
            {
                box3.GetComponent<ARSmooshyBox>().MoveTo(box1.transform.localPosition, false);
                box1.GetComponent<ARSmooshyBox>().MoveTo(box3.transform.localPosition, true);

            }
            else
            {
                box3.GetComponent<ARSmooshyBox>().MoveTo(box2.transform.localPosition, false);
                box2.GetComponent<ARSmooshyBox>().MoveTo(box3.transform.localPosition, true);
            }

        }


    }


    /// <summary>
    /// Resets only input state and the start button; the boxes and the smooshy stay as they are.
    /// </summary>
    public void StopGame()
    {
        inGame = false;
        canPick = false;
        selectedBox = null;
        startButton.SetActive(true);

    }

    public void DestroyGame()
    {
        StopGame();

        shufflePanel.SetActive(false);
        // Stops Game, EndGame and any scale coroutine before the boxes they use are destroyed.
        StopAllCoroutines();

        Destroy(box1);
        Destroy(box2);
        Destroy(box3);

        // Puts the smooshy back at its parent's origin and shows it, undoing EndGame's move to box
        // 2 and Game's hiding.
        smooshy.transform.localPosition = Vector3.zero;
        smooshy.SetActive(true);

        StartCoroutine("ScaleUp");

    }

}

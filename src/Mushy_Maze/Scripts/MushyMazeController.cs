/*
 * Runs an AR maze mini-game in three phases: setup, where a ray from the screen centre to a
 * detected plane places the maze; a waiting phase after InitGame that starts on the next tap; and
 * play, where the same centre ray sets a waypoint the player walks to while a countdown runs. Each
 * Score call moves the objective to a different spawn point. ResetToSetupMenu returns to placement
 * with plane detection on, and ReturnToMainMenu destroys planes and loads the master scene.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.AI;

public class MushyMazeController : MiniGameController
{
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private GameObject targetPrefab;
    [SerializeField] private GameObject gamePanel;
    [SerializeField] private GameObject setupPanel;
    [SerializeField] private GameObject maze;
    [SerializeField] private GameObject generatePlanes;
    [SerializeField] private GameObject waypoint;
    [SerializeField] private GameObject objectiveSpawns;
    [SerializeField] private GameObject playerSpawn;
    [SerializeField] private GameObject timerText;
    [SerializeField] private GameObject scoreText;
    [SerializeField] private GameObject tapToStartText;
    [SerializeField] private GameObject placePanel;
    [SerializeField] private GameObject bottomPanel;
    [SerializeField] private MyUnityARCameraManager myUnityARCameraManager;

    private NavMeshSurface navMeshSurface;

    private GameObject player;
    private GameObject objective;
    private bool initGame;
    private bool inGame;

    private bool inSetup;

    private float timeLeft;

    private bool skippedFrame;

    private Transform parent;

    private List<GameObject> generatedPlanes = new List<GameObject>();
    private List<GameObject> objectiveSpawnsList = new List<GameObject>();

    int lastSpawnNumber = -1;
    int spawnNumber = -1;

    private float maxRayDistance = 30.0f;
    /// <summary>
    /// Layer 10 is the layer detected planes sit on; only hits on it place the maze.
    /// </summary>
    private LayerMask collisionLayer = 1 << 10;  //ARKitPlane layer

    // Start is called before the first frame update
    void Start()
    {
        // The maze is moved by moving this object's parent, so the whole hierarchy follows the
        // detected plane.
        parent = transform.parent;

        inSetup = true;
        setupPanel.SetActive(true);
        bottomPanel.SetActive(true);
        maze.SetActive(false);
        // Caches each child of objectiveSpawns, in hierarchy order, as a possible objective
        // location.
        for (int i = 0; i < objectiveSpawns.transform.childCount; i++)
        {
            objectiveSpawnsList.Add(objectiveSpawns.transform.GetChild(i).gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (inSetup)
        {
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hit;
            // Every frame with a hit, the maze is re-centred on the hit point and turned to the
            // plane's rotation, so it follows the view until InitGame ends setup.
            if (Physics.Raycast(ray, out hit, maxRayDistance, collisionLayer))
            {
                maze.SetActive(true);
                bottomPanel.SetActive(false);
                placePanel.SetActive(true);
                parent.position = hit.point;
                Debug.Log(string.Format("x:{0:0.######} y:{1:0.######} z:{2:0.######}", parent.position.x, parent.position.y, parent.position.z));
                parent.rotation = hit.transform.rotation;
            }
        }
        
        if (inGame)
        {
            timeLeft -= Time.deltaTime;

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hit;

            // Every layer except Ignore Raycast can be hit, up to 1000 units away.
            int layerMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
            layerMask = ~layerMask;


            // The player is steered toward wherever the screen centre points; without a hit the
            // waypoint is hidden and the player keeps its last target.
            if (Physics.Raycast(ray, out hit, 1000, layerMask))
            {
                waypoint.SetActive(true);
                waypoint.transform.position = hit.point;
                player.GetComponent<MushyMazePlayer>().MoveTowards(hit.point);
            } else
            {
                waypoint.SetActive(false);
            }

            if (timeLeft <= 0)
            {
                GameOver();
            }
        }

        if (initGame)
        {
            // skippedFrame is false on the frame InitGame runs and true from the next, so the tap
            // that pressed play cannot also start the game; taps are ignored while the completion
            // screen is showing.
            if (Input.GetButtonDown("Fire1") && skippedFrame && !miniGameCompleteScreen.activeInHierarchy)
            {
                StartGame();
            }

            skippedFrame = true;
        }

        // Truncates the remaining seconds: 12.9 shows as 12.
        timerText.GetComponent<TextMeshProUGUI>().text = ((int)timeLeft).ToString();
        scoreText.GetComponent<TextMeshProUGUI>().text = score.ToString();
    }

    public void GameOver()
    {
        inGame = false;
        OpenGameOverScreen();
    }

    public override void Restart()
    {
        Destroy(player);
        Destroy(objective);

        inGame = false;

        RemoveMiniGameCompleteScreen();
        InitGame();
    }

    private void StartGame()
    {
        tapToStartText.SetActive(false);
        initGame = false;
        inGame = true;
    }

    //Call when play game is clicked
    public void InitGame()
    {
        inSetup = false;

        myUnityARCameraManager.PlaneDetectionOff();

        generatePlanes.SetActive(false);
        maze.SetActive(true);

        player = Instantiate(playerPrefab);
        player.transform.SetParent(transform);
        player.transform.position = playerSpawn.transform.position;

        objective = Instantiate(targetPrefab);
        PlaceObjective();

        setupPanel.SetActive(false);
        gamePanel.SetActive(true);

        // Records the tagged planes so they can be hidden now and shown again by ResetToSetupMenu.
        GameObject[] allChildren = GameObject.FindGameObjectsWithTag("ARPlane");

        for (int j = 0; j < allChildren.Length; j++)
        {
            generatedPlanes.Add(allChildren[j]);
        }

        ShowGeneratedPlanes(false);

        tapToStartText.SetActive(true);
        // 300000 seconds, so the round effectively never times out.
        timeLeft = 300000;
        score = 0;
        skippedFrame = false;
        initGame = true;
    }

    public void PlaceObjective()
    {
        // Rerolls until the new index differs from the previous one; both start at -1, so the
        // first call always draws. Random.Range with ints excludes the count, so 4 spawns give 0
        // to 3.
        while (lastSpawnNumber == spawnNumber)
        {
            spawnNumber = Random.Range(0, objectiveSpawnsList.Count);
        }

        // Parenting to the spawn point and zeroing the local position puts the objective exactly
        // on that point.
        objective.transform.SetParent(objectiveSpawnsList[spawnNumber].transform);
        objective.transform.localPosition = Vector3.zero;

        lastSpawnNumber = spawnNumber;
    }

    public void Score()
    {
        score += 1;
        PlaceObjective();
    }

    private void ShowGeneratedPlanes(bool b)
    {
        for (int i = 0; i < generatedPlanes.Count; i++)
        {
            generatedPlanes[i].SetActive(b);
        }

        // Showing the planes again also empties the list, since InitGame refills it with the
        // planes found at that time.
        if (b == true)
        {
            generatedPlanes.Clear();
        }
    }

    public void ResetToSetupMenu()
    {
        inGame = false;
        initGame = false;
        inSetup = true;

        myUnityARCameraManager.PlaneDetectionOn();

        generatePlanes.SetActive(true);
        maze.SetActive(false);

        ShowGeneratedPlanes(true);

        Destroy(player);
        Destroy(objective);

        setupPanel.SetActive(true);
        gamePanel.SetActive(false);

        waypoint.SetActive(false);
    }

    public void ReturnToMainMenu()
    {
        GameObject[] planes = GameObject.FindGameObjectsWithTag("ARPlane");

        // Destroys every tagged plane before the AR session is reset and the master scene is
        // loaded.
        for (int j = planes.Length - 1; j >= 0; j--)
        {
            Destroy(planes[j].gameObject);
        }

        myUnityARCameraManager.ResetScene();

        SceneManager.LoadScene("scn_master");

    }

}

/*
 * Runs the vertical jumping minigame. At Start it builds fixed pools of platforms, clouds, one
 * enemy and one power-up. Each frame it moves pooled objects to positions stacked above the last
 * one placed, and returns spawned objects that fall below the camera. The score is the camera's
 * height, truncated. A tap starts play while the completion screen is closed. The player dropping
 * near the bottom of the view ends the run: the camera and every spawn position are reset, and
 * then the shared game-over screen opens.
 */
using System.Collections.Generic;
using UnityEngine;

public class MushyJumpGameController : MiniGameController
{
    [SerializeField]
    private GameObject platformPrefab;
    [SerializeField]
    private GameObject cloudPrefab;
    [SerializeField]
    private GameObject enemyPrefab;
    [SerializeField]
    private GameObject powerUpPrefab;

    [SerializeField]
    private GameObject panelGameControls;
    [SerializeField]
    private GameObject textScore;
    [SerializeField]
    private GameObject textTapToStart;

    /// <summary>
    /// Each object of a kind sits in exactly one of its two lists: spawned while placed in the
    /// world, pooled while waiting. The matching last-spawned position holds the y that the next
    /// object stacks on, and its Orig value is where PoolAll sends it back.
    /// </summary>
    List<GameObject> spawnedPlatforms;
    List<GameObject> pooledPlatforms;
    Vector2 lastPlatformSpawnedPosOrig = new Vector2(0, -2);
    Vector2 lastPlatformSpawnedPos;

    List<GameObject> spawnedClouds;
    List<GameObject> pooledClouds;
    Vector2 lastCloudSpawnedPosOrig = new Vector2(0, -2);
    Vector2 lastCloudSpawnedPos;

    List<GameObject> spawnedEnemies;
    List<GameObject> pooledEnemies;
    Vector2 lastEnemySpawnedPosOrig = new Vector2(0, -2);
    Vector2 lastEnemySpawnedPos;

    List<GameObject> spawnedPowerUps;
    List<GameObject> pooledPowerUps;
    Vector2 lastPowerUpSpawnedPosOrig = new Vector2(0, -2);
    Vector2 lastPowerUpSpawnedPos;

    GameObject player;

    bool inGame;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        lastPlatformSpawnedPos = lastPlatformSpawnedPosOrig;
        spawnedPlatforms = new List<GameObject>();
        pooledPlatforms = new List<GameObject>();
        // Twenty platforms in all. SpawnPlatform takes one per frame, so all twenty are laid out
        // within the first twenty frames, and after that a new one appears only when a lower one
        // is pooled.
        for (int i = 0; i < 20; ++i)
        {
            GameObject go = Instantiate(platformPrefab);
            go.transform.parent = this.transform;
            pooledPlatforms.Add(go);
        }

        lastCloudSpawnedPos = lastCloudSpawnedPosOrig;
        spawnedClouds = new List<GameObject>();
        pooledClouds = new List<GameObject>();
        for (int i = 0; i < 4; ++i)
        {
            GameObject go = Instantiate(cloudPrefab);
            go.transform.parent = this.transform;
            pooledClouds.Add(go);
        }

        lastEnemySpawnedPos = lastEnemySpawnedPosOrig;
        spawnedEnemies = new List<GameObject>();
        pooledEnemies = new List<GameObject>();
        // Only one enemy and one power-up exist, so at most one of each is in play. Both start off
        // to the side at x = -100.
        GameObject go2 = Instantiate(enemyPrefab);
        go2.transform.position = new Vector2(-100, 0);
        go2.transform.parent = this.transform;
        pooledEnemies.Add(go2);

        lastPowerUpSpawnedPos = lastPowerUpSpawnedPosOrig;
        spawnedPowerUps = new List<GameObject>();
        pooledPowerUps = new List<GameObject>();
        GameObject go3 = Instantiate(powerUpPrefab);
        go3.transform.position = new Vector2(-100, 0);
        go3.transform.parent = this.transform;
        pooledPowerUps.Add(go3);
    }

    private void StartGame()
    {
        // Sets the name later passed to the completion screen. StartMinigame is not called, so
        // minigameID keeps its default of -1.
        minigameName = "MushyJump";
        player.GetComponent<MushyJumpPlayer>().OnStartGame();
        textTapToStart.SetActive(false);
        inGame = true;
    }

    public void GameOver()
    {
        player.GetComponent<MushyJumpPlayer>().OnEndGame();
        // The score must be read before the camera is moved back to 0 below, because it is the
        // truncated camera height; a camera at y = 57.8 gives 57.
        score = (int)(Camera.main.transform.position.y);
        // Pooling everything and resetting the stack positions makes the next run rebuild its
        // course from y = -2.
        PoolAll();
        inGame = false;
        Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        OpenGameOverScreen();
    }

    public override void Restart()
    {
        RemoveMiniGameCompleteScreen();
        textTapToStart.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Spawning and pooling run every frame whether or not a game is in progress, so the course
        // is already laid out before the first tap.
        SpawnPlatform();
        PoolPlatform();
        SpawnCloud();
        PoolCloud();
        SpawnEnemy();
        PoolEnemy();
        SpawnPowerUp();
        PoolPowerUp();

        if (inGame == true)
        {
            int i = (int)(Camera.main.transform.position.y);
            textScore.GetComponent<TMPro.TextMeshProUGUI>().text = i.ToString();

            // The player loses when below the viewport's bottom edge plus 1.25, the same line at
            // which platforms are pooled.
            if (player.transform.position.y < (Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).y + 1.25f))
            {
                GameOver();
            }
        }
        else
        {
            // Taps are ignored while the completion screen is up.
            if (!miniGameCompleteScreen.activeInHierarchy && (Input.GetButtonDown("Fire1")))
            {
                StartGame();
            }
        }
    }

    public bool GetIsInGame()
    {
        return inGame;  
    }

    private void SpawnPlatform()
    {
        // spawnYMin is the larger bound despite its name, and Random.Range(spawnYMax, spawnYMin)
        // draws the gap above the last platform. The gap is 0.5 to 1.4 near the start, 1 to 1.6
        // above camera height 50, and 1.6 to 1.8 above 100, so gaps widen as the player climbs.
        float spawnX = 2f;
        float spawnXneg = -2f;
        float spawnYMin = 1.4f;
        float spawnYMax = 0.5f;

        if (Camera.main.transform.position.y > 100f)
        {
            spawnYMin = 1.8f;
            spawnYMax = 1.6f;
        }
        else if (Camera.main.transform.position.y > 50f)
        {
            spawnYMin = 1.6f;
            spawnYMax = 1f;
        }

        if (pooledPlatforms.Count > 0)
        {
            GameObject go = pooledPlatforms[0];

            pooledPlatforms.RemoveAt(0);

            float x = Random.Range(spawnXneg, spawnX);
            float y = Random.Range(spawnYMax, spawnYMin);
            // For example, with the last platform at y = -2 and a draw of 1.0, the new platform
            // goes at y = -1 and becomes the base for the next one.
            y += lastPlatformSpawnedPos.y;

            go.transform.position = new Vector2(x, y);
            lastPlatformSpawnedPos = go.transform.position;

            go.SetActive(true);
            go.GetComponent<MushyJumpPlatform>().SetType(GenerateType());
            spawnedPlatforms.Add(go);
        }
    }

    private string GenerateType()
    {
        string type = "normal";
        // Random.Range with ints excludes its upper bound, so r runs from 1 to 100 and each band
        // is a percentage. Above camera height 120, 96 to 100 gives bouncy (5%), 61 to 95 gives
        // moving (35%), and the rest give cloud (60%).
        int r = Random.Range(1, 100 + 1);

        if (Camera.main.transform.position.y > 120f)
        {
            if (r > 95)
            {
                type = "bouncy";
            }
            else if (r > 60)
            {
                type = "moving";
            }
            else
            {
                type = "cloud";
            }
        }
        else if (Camera.main.transform.position.y > 40f)
        {
            if (r > 95)
            {
                type = "bouncy";
            }
            else if (r > 85)
            {
                type = "moving";
            }
            else if (r > 75)
            {
                type = "cloud";
            }
            else
            {
                type = "normal";
            }
        }
        else if (Camera.main.transform.position.y > 15f)
        {
            if (r > 85)
            {
                type = "bouncy";
            }
            else
            {
                type = "normal";
            }
        }
        else
        {
            type = "normal";
        }

        return type;
    }


    private void PoolPlatform()
    {
        // Indexes are gathered in rising order and removed from the end backward, so each RemoveAt
        // leaves the indexes still to be removed pointing at the same objects.
        List<int> indexesToRemove = new List<int>();

        if (spawnedPlatforms.Count > 0)
        {
            for (int i = 0; i < spawnedPlatforms.Count; ++i)
            {
                // Platforms are reclaimed at 1.25 above the viewport's bottom edge, while clouds,
                // enemies and power-ups wait until they are 1 below it.
                if (spawnedPlatforms[i].transform.position.y < (Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).y + 1.25f))
                {
                    spawnedPlatforms[i].SetActive(false);
                    indexesToRemove.Add(i);
                    pooledPlatforms.Add(spawnedPlatforms[i]);
                }
            }
        }

        for (int i = indexesToRemove.Count - 1; i >= 0; --i)
        {
            spawnedPlatforms.RemoveAt(indexesToRemove[i]);
        }
    }

    private void SpawnCloud()
    {
        float spawnX = 3f;
        float spawnXneg = -3f;
        // Four clouds stack 5 to 10 units apart, spread across x from -3 to 3.
        float spawnYMin = 10f;
        float spawnYMax = 5f;

        if (pooledClouds.Count > 0)
        {
            GameObject go = pooledClouds[0];

            pooledClouds.RemoveAt(0);

            float x = Random.Range(spawnXneg, spawnX);
            float y = Random.Range(spawnYMax, spawnYMin);
            y += lastCloudSpawnedPos.y;

            go.transform.position = new Vector2(x, y);
            lastCloudSpawnedPos = go.transform.position;

            go.SetActive(true);
            spawnedClouds.Add(go);
        }
    }

    private void PoolCloud()
    {
        List<int> indexesToRemove = new List<int>();

        if (spawnedClouds.Count > 0)
        {
            for (int i = 0; i < spawnedClouds.Count; ++i)
            {
                if (spawnedClouds[i].transform.position.y < (Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).y - 1f))
                {
                    spawnedClouds[i].SetActive(false);
                    indexesToRemove.Add(i);
                    pooledClouds.Add(spawnedClouds[i]);
                }
            }
        }

        for (int i = indexesToRemove.Count - 1; i >= 0; --i)
        {
            spawnedClouds.RemoveAt(indexesToRemove[i]);
        }
    }

    private void SpawnEnemy()
    {
        float spawnX = 3f;
        float spawnXneg = -3f;
        float spawnYMin = 30f;
        float spawnYMax = 15f;

        // Enemies stack 15 to 30 units above the last enemy, or 10 to 20 once the camera is above
        // 100. With a single pooled enemy, the next one appears only after the current one is
        // pooled.
        if (Camera.main.transform.position.y > 100f)
        {
            spawnYMin = 20f;
            spawnYMax = 10f;
        }

        if (pooledEnemies.Count > 0)
        {
            GameObject go = pooledEnemies[0];

            pooledEnemies.RemoveAt(0);

            float x = Random.Range(spawnXneg, spawnX);
            float y = Random.Range(spawnYMax, spawnYMin);
            y += lastEnemySpawnedPos.y;

            go.transform.position = new Vector2(x, y);
            lastEnemySpawnedPos = go.transform.position;
            // Random.Range(0, 2) gives 0 or 1, an equal chance of the side-to-side or the circling
            // enemy. SetType runs after the position is set because type 1 circles where it
            // stands, and SetCanMove(true) then sets that centre again from the same position.
            go.GetComponent<MushyJumpEnemy>().SetType(Random.Range(0, 2));

            go.SetActive(true);
            spawnedEnemies.Add(go);
            go.GetComponent<MushyJumpEnemy>().SetCanMove(true);
        }
    }

    private void PoolEnemy()
    {
        List<int> indexesToRemove = new List<int>();

        if (spawnedEnemies.Count > 0)
        {
            for (int i = 0; i < spawnedEnemies.Count; ++i)
            {
                if (spawnedEnemies[i].transform.position.y < (Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).y - 1f))
                {
                    // Motion is stopped before the enemy is hidden.
                    spawnedEnemies[i].GetComponent<MushyJumpEnemy>().SetCanMove(false);
                    spawnedEnemies[i].SetActive(false);
                    indexesToRemove.Add(i);
                    pooledEnemies.Add(spawnedEnemies[i]);
                }
            }
        }

        for (int i = indexesToRemove.Count - 1; i >= 0; --i)
        {
            spawnedEnemies.RemoveAt(indexesToRemove[i]);
        }
    }

    private void SpawnPowerUp()
    {
        float spawnX = 2f;
        float spawnXneg = -2f;
        float spawnYMin = 30f;
        float spawnYMax = 15f;

        if (pooledPowerUps.Count > 0)
        {
            GameObject go = pooledPowerUps[0];

            pooledPowerUps.RemoveAt(0);

            float x = Random.Range(spawnXneg, spawnX);
            float y = Random.Range(spawnYMax, spawnYMin);
            y += lastPowerUpSpawnedPos.y;

            go.transform.position = new Vector2(x, y);
            lastPowerUpSpawnedPos = go.transform.position;
            string type = "jetpack";
            // 0 or 1 with equal odds, giving jetpack or shield.
            int randomI = Random.Range(0, 2);
            if (randomI == 0)
            {
                type = "jetpack";
            }
            else
            {
                type = "shield";
            }
            go.GetComponent<MushyJumpPowerUp>().SetType(type);

            go.SetActive(true);
            spawnedPowerUps.Add(go);
        }
    }

    private void PoolPowerUp()
    {
        List<int> indexesToRemove = new List<int>();

        if (spawnedPowerUps.Count > 0)
        {
            for (int i = 0; i < spawnedPowerUps.Count; ++i)
            {
                if (spawnedPowerUps[i].transform.position.y < (Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).y - 1f))
                {
                    spawnedPowerUps[i].SetActive(false);
                    indexesToRemove.Add(i);
                    pooledPowerUps.Add(spawnedPowerUps[i]);
                }
            }
        }

        for (int i = indexesToRemove.Count - 1; i >= 0; --i)
        {
            spawnedPowerUps.RemoveAt(indexesToRemove[i]);
        }
    }

    private void PoolAll()
    {
        // Each spawn position goes back to (0, -2), and every spawned object is hidden and moved
        // to its pool, leaving every spawned list empty.
        lastPlatformSpawnedPos = lastPlatformSpawnedPosOrig;

        if (spawnedPlatforms.Count > 0)
        {
            for (int i = 0; i < spawnedPlatforms.Count; ++i)
            {
                spawnedPlatforms[i].SetActive(false);
                pooledPlatforms.Add(spawnedPlatforms[i]);
            }
        }

        spawnedPlatforms.Clear();



        lastCloudSpawnedPos = lastCloudSpawnedPosOrig;

        if (spawnedClouds.Count > 0)
        {
            for (int i = 0; i < spawnedClouds.Count; ++i)
            {
                spawnedClouds[i].SetActive(false);
                pooledClouds.Add(spawnedClouds[i]);
            }
        }

        spawnedClouds.Clear();


        lastEnemySpawnedPos = lastEnemySpawnedPosOrig;

        if (spawnedEnemies.Count > 0)
        {
            for (int i = 0; i < spawnedEnemies.Count; ++i)
            {
                spawnedEnemies[i].SetActive(false);
                pooledEnemies.Add(spawnedEnemies[i]);
            }
        }

        spawnedEnemies.Clear();



        lastPowerUpSpawnedPos = lastPowerUpSpawnedPosOrig;

        if (spawnedPowerUps.Count > 0)
        {
            for (int i = 0; i < spawnedPowerUps.Count; ++i)
            {
                spawnedPowerUps[i].SetActive(false);
                pooledPowerUps.Add(spawnedPowerUps[i]);
            }
        }

        spawnedPowerUps.Clear();
    }
}

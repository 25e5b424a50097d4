/*
 * Runs an AR target-shooting round. InitGame builds a pool of five targets and one reusable
 * projectile under this object. StartGame arms shooting and spawning, and Update then counts time,
 * turns a click into a raycast hit point, and spawns a pooled target whenever the spawn timer
 * reaches its cooldown. Shoot and ShootProjectile launch the projectile toward the stored hit
 * point after a short delay, and shooting stays off until ShotDone is called. HitTarget returns a
 * struck target to the pool and ends the round at the tenth hit. InitGame must run before
 * StartGame and Update, since they use the lists and the smooshy object it sets up.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ARSmooshyTargetsController : MonoBehaviour
{
    [SerializeField] private GameObject gamePanel = null;
    [SerializeField] private GameObject targetsPanel = null;
    [SerializeField] private GameObject startButton = null;
    [SerializeField] private GameObject targetsRemainingText = null;
    [SerializeField] private GameObject timeText = null;
    [SerializeField] private GameObject targetProjectilePrefab = null;
    [SerializeField] private GameObject explodeParticlePrefab = null;
    [SerializeField] private GameObject[] targetPrefabs = null;

    private GameObject smooshy = null;
    private bool inGame = false;

    private float time = 0f;
    private int totalTargets = 0;
    private int targetsHit = 0;
    private GameObject targetProjectile = null;
    private bool canShoot = false;

    /// <summary>
    /// Targets currently shown in the scene. SpawnTarget moves a target here from pooledTargets,
    /// and PoolTarget and PoolAllTargets move it back.
    /// </summary>
    private List<GameObject> spawnedTargets;
    /// <summary>
    /// Hidden targets waiting to be reused. SpawnTarget always takes the first entry, so targets
    /// are reused in the order they were pooled.
    /// </summary>
    private List<GameObject> pooledTargets;

    private float spawnCooldown = 0f;
    private float spawnTimer = 0f;

    /// <summary>
    /// The world point from the last successful click raycast. ShootProjectile reads it 0.3 s after
    /// the click, so a newer click cannot replace it in between, because canShoot is already false.
    /// </summary>
    private Vector3 shootPoint;

    // Update is called once per frame
    void Update()
    {
        if (inGame)
        {
            UpdateTime();

            if(canShoot)
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    // The two layer bits are ORed together and then inverted, so the raycast hits
                    // every layer except "Ignore Smooshy" and "Smooshy". For example, if those
                    // layers were 8 and 9, the mask would be 0x300 before inversion and every
                    // other bit after it.
                    int kLayerMask1 = 1 << LayerMask.NameToLayer("Ignore Smooshy");

                    int kLayerMask2 = 1 << LayerMask.NameToLayer("Smooshy");

                    int kLayerMask = kLayerMask1 | kLayerMask2;

                    kLayerMask = ~kLayerMask;                    

                    // Does the ray intersect any objects excluding the player layer
                    if (Physics.Raycast(ray, out hit, 1000f, kLayerMask))
                    {
                        print("I'm looking at " + hit.transform.name + " point:" + hit.point);
                        shootPoint = hit.point;
                        // Shoot clears canShoot, so further clicks are ignored until ShotDone
                        // runs.
                        Shoot();
                    }
                }
            }
            
            // StartGame sets spawnTimer equal to spawnCooldown, so the first spawn happens on the
            // first Update of a round. After that, a spawn happens every 5 s while the pool has
            // targets.
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= spawnCooldown)
            {
                SpawnTarget();
            }
        }
    }

    public void InitGame()
    {
        AppManager.instance.GetAnalyticsManager().ReportARModeStarted("pizza_targets");

        gamePanel.SetActive(false);
        targetsPanel.SetActive(true);

        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Idle, false);

        AppManager.instance.GetUISoundsPlayer().StopMusic();

        // A single projectile is created once and reused for every shot. It stays hidden until
        // ShootProjectile shows it.
        targetProjectile = Instantiate(targetProjectilePrefab);        
        targetProjectile.transform.parent = transform;
        targetProjectile.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        targetProjectile.GetComponent<ARSmooshyTargetProjectile>().SetController(this);
        targetProjectile.SetActive(false);

        spawnedTargets = new List<GameObject>();
        pooledTargets = new List<GameObject>();

        // targetNum cycles 0, 1, 2, 0, 1 across the five instances, so targetPrefabs needs at
        // least three entries. These five instances are the only targets, so at most five can be
        // active at once.
        int targetNum = 0;
        for(int i = 0; i < 5; i++)
        {
            GameObject target = Instantiate(targetPrefabs[targetNum]);
            target.transform.parent = transform;
            target.transform.localPosition = new Vector3(0f, 0f, 0f);
            target.SetActive(false);
            pooledTargets.Add(target);

            targetNum++;
            if(targetNum > 2)
            {
                targetNum = 0;
            }
        }

        // ResetLabels shows a time of 0.00 and a score of 0/10. The counter is then hidden until
        // StartGame shows it again.
        ResetLabels();
        targetsRemainingText.SetActive(false);
    }

    private void UpdateTime()
    {
        time += Time.deltaTime;
        timeText.GetComponent<TextMeshProUGUI>().text = "Time: " + time.ToString("0.00");
    }

    private void ResetLabels()
    {
        time = 0f;
        timeText.GetComponent<TextMeshProUGUI>().text = "Time: " + time.ToString("0.00");
        // This is the number of hits that ends a round, which HitTarget compares against.
        totalTargets = 10;
        targetsHit = 0;
        targetsRemainingText.GetComponent<TextMeshProUGUI>().text = targetsHit.ToString() + "/" + totalTargets.ToString();
    }

    public void StartGame()
    {
        inGame = true;
        startButton.SetActive(false);

        targetsRemainingText.SetActive(true);

        ResetLabels();

        canShoot = true;

        spawnCooldown = 5f;
        spawnTimer = spawnCooldown;

        smooshy.GetComponent<SmooshyMushy>().RotateTo(new Vector3(0f, 180f, 0f), 3f);
    }

    private void SpawnTarget()
    {
        // The timer is reset before the pool is checked. When all five targets are active, the
        // next attempt therefore waits a full cooldown.
        spawnTimer = 0f;

        float maxX = 7f;
        float minX = -7f;
        float maxY = 10f;
        float minY = 5f;

        if(pooledTargets.Count > 0)
        {
            GameObject target = pooledTargets[0];
            pooledTargets.RemoveAt(0);

            // The target is placed in local space relative to this controller, with x from -7 to
            // 7, y from 5 to 10 and z from -6.5 to -4.5. The float overload of Random.Range
            // includes both ends.
            target.transform.localPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(-6.5f, -4.5f));

            // The int overload of Random.Range excludes the upper bound, so it returns 0, 1 or 2,
            // and exactly one of the three patrol types is chosen.
            int patrolType = Random.Range(0, 3);
            if(patrolType == 0)
            {
                target.GetComponent<ARSmooshyTarget>().SetPatrolType("horizontal");
            }
            else if(patrolType == 1)
            {
                target.GetComponent<ARSmooshyTarget>().SetPatrolType("vertical");
            }
            else if(patrolType == 2)
            {
                target.GetComponent<ARSmooshyTarget>().SetPatrolType("circular");
            }

            target.SetActive(true);

            spawnedTargets.Add(target);
        }
    }

    /// <summary>
    /// The explosion copies the target's local pose. This lines up because InitGame parents every
    /// target to this same transform.
    /// </summary>
    public void HitTarget(GameObject t)
    {
        GameObject explosion = Instantiate(explodeParticlePrefab);
        explosion.transform.parent = transform;
        explosion.transform.localPosition = t.transform.localPosition;
        explosion.transform.localRotation = t.transform.localRotation;

        PoolTarget(t);

        targetsHit++;
        targetsRemainingText.GetComponent<TextMeshProUGUI>().text = targetsHit.ToString() + "/" + totalTargets.ToString();

        // The tenth hit stops the round. Any earlier hit spawns a replacement at once, which also
        // restarts the spawn timer, so a hit target is refilled without waiting for the cooldown.
        if (targetsHit == totalTargets)
        {
            StopGame();
        }
        else
        {
            SpawnTarget();
        }
    }

    private void PoolTarget(GameObject t)
    {
        t.SetActive(false);
        pooledTargets.Add(t);
        spawnedTargets.Remove(t);
    }

    private void PoolAllTargets()
    {
        if(spawnedTargets.Count > 0)
        {
            // Every active target is hidden and returned to the pool, and the active list is then
            // emptied in a single Clear call after the loop.
            for(int i = 0; i < spawnedTargets.Count; i++)
            {
                spawnedTargets[i].SetActive(false);
                pooledTargets.Add(spawnedTargets[i]);
            }
        }

        spawnedTargets.Clear();
    }

    private void DestroyAllTargets()
    {
        foreach(GameObject target in pooledTargets)
        {
            Destroy(target);
        }

        foreach (GameObject target in spawnedTargets)
        {
            Destroy(target);
        }
    }

    public void StopGame()
    {
        inGame = false;
        startButton.SetActive(true);
        targetsRemainingText.SetActive(false);
        PoolAllTargets();
        smooshy.GetComponent<SmooshyMushy>().RotateTo(new Vector3(0f, 0f, 0f), 3f);
    }

    public void DestroyGame()
    {
        // StopGame only runs if a round is in progress. The panels, the projectile and the targets
        // are torn down either way.
        if (inGame)
        {
            StopGame();
        }
        gamePanel.SetActive(true);
        targetsPanel.SetActive(false);
        Destroy(targetProjectile);

        DestroyAllTargets();
    }

    private void Shoot()
    {
        canShoot = false;
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.ThrowAR, false);
        // Invoke finds the method by its name string, so renaming ShootProjectile would silently
        // stop shots. The 0.3 s delay lets the ThrowAR state start before the projectile appears.
        Invoke("ShootProjectile", 0.3f);
    }

    private void ShootProjectile()
    {
        // If the round ended during the delay, the projectile is not launched.
        if (inGame)
        {
            targetProjectile.SetActive(true);
            // The projectile's position and velocities are reset so that motion left over from the
            // previous shot does not add to the new impulse.
            targetProjectile.transform.localPosition = new Vector3(0f, 3f, 0f);            
            targetProjectile.GetComponent<Rigidbody>().velocity = Vector3.zero;
            targetProjectile.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            Vector3 dir = shootPoint - targetProjectile.transform.position;
            
            // The impulse uses a unit vector, so its strength is the same whatever the distance to
            // the target. The launch speed is 1 divided by the Rigidbody's mass.
            targetProjectile.GetComponent<Rigidbody>().AddForce(dir.normalized, ForceMode.Impulse);

            targetProjectile.GetComponent<ARSmooshyTargetProjectile>().WasShot();
        }
    }

    /// <summary>
    /// This is the only place that re-enables shooting after a shot, and it also hides the
    /// projectile for reuse.
    /// </summary>
    public void ShotDone()
    {
        canShoot = true;
        targetProjectile.SetActive(false);
    }
}

/*
 * Runs a whack-a-mole round: pooled moles rise at random free positions on a timer, and the player
 * clicks them. Each level is cleared by squishing enough good ones before a 20-second clock runs
 * out. Start gathers the pools and hides every mole. Update waits for Fire1 to begin, then
 * advances each active mole, the spawn countdown and the level clock. Clicked moles report back
 * through MoleSquished, which changes the remaining count and may start a two-second end-of-level
 * pause. isRunning and isRestarting together gate Update, so spawning stops during that pause and
 * after game over.
 */
using System;
using UnityEngine;
using TMPro;

public class SquishASmooshyGameController : MiniGameController
{

    [SerializeField]
    private TextMeshProUGUI remainingText;
    [SerializeField]
    private TextMeshProUGUI levelText;
    [SerializeField]
    private TextMeshProUGUI instText;
    [SerializeField]
    private TextMeshProUGUI timeLeftText;
    [SerializeField]
    private TextMeshProUGUI finalScoreText;
    [SerializeField]
    private Transform smooshysPool;
    [SerializeField]
    private Transform baddiesPool;
    [SerializeField]
    private Transform positionsPool;
    [SerializeField]
    private Transform worldTransform;

    /// <summary>
    /// Filled once in Start from the pool children; each pool needs at least one child, since the
    /// Get methods index these arrays directly.
    /// </summary>
    private SquishASmooshyGamePosition[] positions;
    private SquishASmooshyGameMole[] smooshys;
    private SquishASmooshyGameMole[] baddies;

    private int remainingSmooshys;
    private int level;
    private bool isRunning;
    private bool isRestarting;

    /// <summary>
    /// Seconds left in the current level; counts down in Update and ends the game once it reaches
    /// zero.
    /// </summary>
    private float timeLeft;

    /// <summary>
    /// Seconds until the next spawn, refilled by RandomNextMole after every spawn attempt.
    /// </summary>
    private float timeToNextMole;
    private const float minTimeNextMole = 1f;
    private const float maxTimeNextMole = 2.5f;
    private const float nextMoleAccelMult = .1325f;

    private const float defaultLevelTime = 20f;
    /// <summary>
    /// Level 1 needs 4 squishes; StartNewLevel adds 2 for each level after it.
    /// </summary>
    private const int remainingSmooshysDefault = 4;

    private const float STD_SMOOSHY_SCALE = .25f;
    private const float STD_BADDY_SCALE = .3f;

    private void Start()
    {
        float aspectRatio = 0.6f; // = 3:5
        float aspectRatioCurrent = (float)Screen.width / (float)Screen.height;
        float ratio = 1f;
        
        // Screens narrower than 3:5 shrink the world and every mole by the same ratio, e.g.
        // 1080x1920 gives 0.5625 / 0.6 = 0.9375; wider screens keep ratio 1.
        if (aspectRatioCurrent < aspectRatio)
        {
            ratio = aspectRatioCurrent / aspectRatio;
            worldTransform.localScale *= ratio;
        }

        minigameName = "SquishASmooshy";

        // Each mole is told here whether it is a baddy, then starts hidden, so moles appear only
        // through SpawnMole.
        smooshys = smooshysPool.GetComponentsInChildren<SquishASmooshyGameMole>();
        baddies = baddiesPool.GetComponentsInChildren<SquishASmooshyGameMole>();
        positions = positionsPool.GetComponentsInChildren<SquishASmooshyGamePosition>();

        for (int i = 0; i < smooshys.Length; i++)
        {
            smooshys[i].SetController(this,false);
            smooshys[i].transform.localScale *= ratio;
            smooshys[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < baddies.Length; i++)
        {
            baddies[i].SetController(this, true);
            baddies[i].transform.localScale *= ratio;
            baddies[i].gameObject.SetActive(false);
        }

        timeLeftText.gameObject.SetActive(false);
        finalScoreText.gameObject.SetActive(false);
    }

    private void RandomNextMole()
    {
		timeToNextMole = UnityEngine.Random.Range(minTimeNextMole, maxTimeNextMole);
        // Each level after the first shortens the delay: at level 5 the draw of 1..2.5 is cut by 4
        // * 0.1325 = 0.53, giving 0.47..1.97 seconds.
        timeToNextMole -= (level - 1) * nextMoleAccelMult;

		// The clamp keeps spawns at least 0.1 s apart once the cut can exceed the smallest draw,
		// which first happens at level 8 (cut 0.9275).
		if (timeToNextMole < .1f)
		{
			timeToNextMole = .1f;
		}
    }

    private void Update()
    {
        if (!isRestarting)
        {
            if (!isRunning)
            {
                // Fire1 starts a run only while the complete screen is hidden; level is zeroed so
                // StartNewLevel makes it level 1.
                if (!miniGameCompleteScreen.activeInHierarchy && Input.GetButtonDown("Fire1"))
                {
                    level = 0;
                    StartNewLevel();
                }

            }
            else
            {
                // Moles are advanced here, not in their own Update, so they freeze whenever the
                // game is not running.
                for (int i = 0; i < smooshys.Length; i++)
                {
                    if (smooshys[i].IsActive())
                    {
                        smooshys[i].DoUpdate();
                    }
                }

                for (int i = 0; i < baddies.Length; i++)
                {
                    if (baddies[i].IsActive())
                    {
                        baddies[i].DoUpdate();
                    }
                }

                // SpawnMole runs on the first frame the countdown is at or below zero, and it
                // refills the countdown itself.
                if (timeToNextMole > 0f)
                {
                    timeToNextMole -= Time.deltaTime;
                }
                else
                {
                    SpawnMole();
                }

                // The clock is checked before it is decremented, so game over comes on the frame
                // after it crosses zero; while running the text shows whole rounded seconds.
                if(timeLeft <= 0f)
                {
                    timeLeft = 0f;
                    timeLeftText.text = timeLeft.ToString();
                    GameOver();
                }
                else
                {
                    timeLeft -= Time.deltaTime;
                    timeLeftText.text = Mathf.RoundToInt(timeLeft).ToString();
                }
            }
        }

    }

    private void SpawnMole()
    {
        // Positions on sorting layer 3 get moles at about 0.79 of base size and layer 1 at about
        // 0.66; any other layer keeps 1.
        SquishASmooshyGamePosition pos = GetUnusedPosition();
        float scaleMult = 1f;
        if (pos != null && pos.sortingLayer == 3)
        {
            scaleMult = .75f/.95f;
        }
        else if (pos != null && pos.sortingLayer == 1)
        {
            scaleMult = .625f / .95f;
        }

        // If no free position was found the spawn is skipped, but the countdown is still refilled
        // below.
        if (pos) {

			float randomChance = UnityEngine.Random.Range(0f, 1f);

            // About 85% of spawns are smooshies and 15% baddies; a smooshy on layer 3 ends up at
            // 0.789 * 0.25, about 0.197 on each axis.
            if (randomChance < .85f)
            {
                SquishASmooshyGameMole smoosy = GetInactiveSmooshy();
                // Detached from its pool before scaling; AddMole then parents it under the
                // position.
                smoosy.transform.parent = null;
                scaleMult *= STD_SMOOSHY_SCALE;
                smoosy.transform.localScale = new Vector3(scaleMult, scaleMult, scaleMult);
                pos.AddMole(smoosy);

            }
            else
            {
                SquishASmooshyGameMole baddy = GetInactiveBaddy();
                baddy.transform.parent = null;
                scaleMult *= STD_BADDY_SCALE;
                baddy.transform.localScale = new Vector3(scaleMult, scaleMult, scaleMult);
                pos.AddMole(baddy);
            }

        }

        RandomNextMole();
    }

    private void RemoveEveryGameplayElement()
    {
        // Positions are cleared first so each mole's earlier parent is restored before the mole is
        // deactivated.
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].RemoveMole();
        }

        for(int i = 0; i < smooshys.Length; i++)
        {
            smooshys[i].Deactivate();
        }

        for (int i = 0; i < baddies.Length; i++)
        {
            baddies[i].Deactivate();
        }
    }

    private SquishASmooshyGamePosition GetUnusedPosition()
    {
        // Random probing capped at 1000 tries; returns null when none of the probed positions is
        // free.
        int maxLoops = 0;
        do
        {
            int i = UnityEngine.Random.Range(0, positions.Length);
            if (!positions[i].IsBeingUsed())
            {
                return positions[i];
            }
            maxLoops += 1;
        } while (maxLoops < 1000);

        return null;
    }

    private SquishASmooshyGameMole GetInactiveSmooshy()
    {
        int maxLoops = 0;
        do
        {
            int i = UnityEngine.Random.Range(0, smooshys.Length);
            if (!smooshys[i].IsActive())
            {
                return smooshys[i];
            }
            maxLoops += 1;
        } while (maxLoops < 1000);

        // After 1000 random picks that all hit active smooshies, the first one is returned whether
        // active or not, so the caller always gets a mole.
        return smooshys[0];
    }

    private SquishASmooshyGameMole GetInactiveBaddy()
    {
        int maxLoops = 0;
        do
        {
            int i = UnityEngine.Random.Range(0, baddies.Length);
            if (!baddies[i].IsActive())
            {
                return baddies[i];
            }
            maxLoops += 1;
        } while (maxLoops < 1000);

        // Same fallback as for smooshies: the first baddy is returned after 1000 misses.
        return baddies[0];
    }

    /// <summary>
    /// Called by a clicked mole. A baddy adds two to the count and a smooshy removes one, so at 4
    /// remaining a baddy makes it 6. Clicks are ignored during the end-of-level pause and after
    /// game over.
    /// </summary>
    public void MoleSquished(SquishASmooshyGameMole mole)
    {
        if (isRunning && !isRestarting)
        {
            if (mole.IsBaddy())
            {
                remainingSmooshys += 2;
            }
            else
            {
                remainingSmooshys -= 1;
            }
            remainingText.text = remainingSmooshys.ToString();
            // The position is released before Deactivate clears mole.position, which this line
            // reads.
            mole.position.RemoveMole();
            mole.Deactivate();
            mole.gameObject.SetActive(false);
            

            if (remainingSmooshys <= 0)
            {
                StartEndOfLevel();
            }
        }
    }

    private void StartNewLevel()
    {
        timeLeftText.gameObject.SetActive(true);
        level += 1;
        levelText.text = level.ToString();
        timeLeft = defaultLevelTime;
        // Level 3 needs 4 + 2 * 2 = 8 squishes.
        remainingSmooshys = remainingSmooshysDefault + (2 * (level - 1));
        // The first mole of each level appears after 0.15 s.
        timeToNextMole = .15f;
        remainingText.text = remainingSmooshys.ToString();
        timeLeftText.text = timeLeft.ToString();

        isRunning = true;
        instText.gameObject.SetActive(false);
    }

    public void GameOver()
    {
        // The score is the level reached, counting the one whose clock ran out.
        score = level;
        RemoveEveryGameplayElement();
        instText.gameObject.SetActive(false);
        timeLeftText.gameObject.SetActive(false);
        finalScoreText.text = "Game Over \n " + level.ToString();
        finalScoreText.gameObject.SetActive(true);
        OpenGameOverScreen();
        isRunning = false;
    }

    /// <summary>
    /// Returns to the waiting state; the next Fire1 in Update starts again from level 1.
    /// </summary>
    public override void Restart()
    {
        RemoveMiniGameCompleteScreen();
        finalScoreText.gameObject.SetActive(false);
        instText.gameObject.SetActive(true);
        timeLeftText.gameObject.SetActive(false);
        isRunning = false;
        isRestarting = false;
    }

    private void StartEndOfLevel()
    {
        RemoveEveryGameplayElement();
        timeLeftText.gameObject.SetActive(false);
        finalScoreText.text = "Well done!";
        finalScoreText.gameObject.SetActive(true);
        // isRestarting blocks Update and MoleSquished until Invoke calls EndOfLevel by name two
        // seconds later, which begins the next level.
        isRestarting = true;
        Invoke("EndOfLevel", 2f);
    }

    private void EndOfLevel()
    {
        finalScoreText.gameObject.SetActive(false);
        timeLeftText.gameObject.SetActive(false);
        isRestarting = false;
        StartNewLevel();
    }
}

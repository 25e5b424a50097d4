/*
 * Self-disabling particle effect meant for reuse. Each enable resets the timer and replays the
 * system. Update switches the object off after timeToDisable seconds, or, when that value is zero
 * or less, once the system has stopped emitting and has no live particles left.
 */
using UnityEngine;

public class MiniGameParticle : MonoBehaviour
{
    ParticleSystem ps;
    float disableTimer;
    [SerializeField]
    float timeToDisable;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (timeToDisable > 0)
        {
            disableTimer += Time.deltaTime;

            if (disableTimer >= timeToDisable)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (ps != null && ps.isEmitting == false && ps.particleCount <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        disableTimer = 0;

        // Manually restart the particle system
        if (ps)
        {
            ps.Play();
        }
    }
}

/*
 * Splash effect that plays its particle system when enabled and hides itself once the system stops
 * emitting and has no particles left, freeing it for the controller's next splash.
 */
using UnityEngine;

public class PianoGameSplashAnimation : MonoBehaviour
{
    private ParticleSystem ps;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (ps != null && !ps.isEmitting && ps.particleCount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        ps.Play();
    }

    public void AnimationEnd()
    {
        gameObject.SetActive(false);
    }
}

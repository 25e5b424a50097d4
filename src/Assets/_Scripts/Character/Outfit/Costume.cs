using UnityEngine;

/*
 * A costume is put on Smooshy
 * Has squishable animation - lifts shirt up when squished
 */

public class Costume : MonoBehaviour
{
    private Animator animator;
    private SkinnedMeshRenderer skinnedMeshRenderer;

    /// <summary>
    /// Blend shape indices on the child SkinnedMeshRenderer, set in the Inspector.
    /// </summary>
    [SerializeField] private int squishFromTopIndex;
    [SerializeField] private int squishFromTopWhileSittingIndex;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
    }

    public void SetAnimation(string anim, float fade, bool restart)
    {
        if (restart) //if restart - ie standing - doesnt restart when already playing
        {
            // Normalized time 0 restarts the state from its first frame even if it is already
            // playing; the two-argument overload leaves a running state where it is.
            animator.CrossFade(anim, fade, -1, 0);
        }
        else
        {
            animator.CrossFade(anim, fade);
        }
    }

    public void UpdateAnimation(string anim, int layer, float time)
    {
        animator.Play(anim, layer, time);
    }


    //Called by Smooshy
    public void SetSquishFromTopBlend(float f)
    {
        skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopIndex, f);
    }

    public void SetSquishFromTopWhileSittingBlend(float f)
    {
        skinnedMeshRenderer.SetBlendShapeWeight(squishFromTopWhileSittingIndex, f);
    }

    //called by ad start stop
    public void SetInvisible(bool b)
    {
        Transform t = animator.transform;
        // Only direct children of the animator's object are toggled, so the animator itself stays
        // active and keeps running.
        foreach (Transform a in t)
        {
            a.gameObject.SetActive(!b);
        }
    }
}

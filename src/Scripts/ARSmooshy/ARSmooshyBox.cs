using System.Collections;
using UnityEngine;

public class ARSmooshyBox : MonoBehaviour
{
    [SerializeField]
    private Animator animator = null;

    private const float moveTime = 0.5f;
    private const float passingDistance = 3f;

    private int boxNumber;

    public void Init(ARSmooshyShuffleController shuffleController, int number)
    {
        boxNumber = number;
    }

    public int GetBoxNumber()
    {
        return boxNumber;
    }

    public void Open()
    {
        animator.Play("Open");
    }

    public void Close()
    {
        animator.Play("Close");
    }

    public void MoveTo(Vector3 localTarget, bool passInFront)
    {
        StopAllCoroutines();
        StartCoroutine(Move(localTarget, passInFront));
    }

    IEnumerator Move(Vector3 localTarget, bool passInFront)
    {
        Vector3 start = transform.localPosition;
        Vector3 sideways = (passInFront ? Vector3.back : Vector3.forward) * passingDistance;
        float progress = 0.0f;

        while (progress < 1.0f)
        {
            yield return null;
            progress = Mathf.Min(progress + Time.deltaTime / moveTime, 1.0f);
            transform.localPosition = Vector3.Lerp(start, localTarget, progress) + sideways * Mathf.Sin(progress * Mathf.PI);
        }

        transform.localPosition = localTarget;
    }
}

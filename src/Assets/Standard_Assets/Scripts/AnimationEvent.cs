using UnityEngine;

/// <summary>
/// Receives animation events from the character model and forwards them to the SmooshyMushy on its
/// parent. Method names must match the event names in the clips.
/// </summary>
public class AnimationEvent : MonoBehaviour
{
    private SmooshyMushy smooshyMushy = null;

    // Start is called before the first frame update
    void Start()
    {
        smooshyMushy = transform.parent.GetComponent<SmooshyMushy>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TongueOut()
    {
        Debug.Log("AnimationEvent - TongueOut");

        smooshyMushy.ShowTongue(true);
    }

    public void TongueIn()
    {
        Debug.Log("AnimationEvent - TongueIn");

        smooshyMushy.ShowTongue(false);
    }
}

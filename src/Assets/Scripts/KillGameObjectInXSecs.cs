using UnityEngine;

public class KillGameObjectInXSecs : MonoBehaviour
{

    [SerializeField] private float seconds;
    private float timer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Timer sums scaled frame time, so a zero or negative delay destroys the object on its
        // first frame.
        if (timer >= seconds) Destroy(gameObject);
    }
}

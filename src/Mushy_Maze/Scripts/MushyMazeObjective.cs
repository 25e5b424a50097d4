using UnityEngine;
using UnityEngine.AI;

public class MushyMazeObjective : MonoBehaviour
{
    private MushyMazeController gc;

    // Start is called before the first frame update
    void Start()
    {
        gc = GameObject.FindWithTag("GameController").GetComponent<MushyMazeController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any collider tagged "Player" scores a point, and the objective is moved through
        // PlaceObjective.
        if (other.gameObject.tag == "Player")
        {
            gc.Score();
        }
    }
}

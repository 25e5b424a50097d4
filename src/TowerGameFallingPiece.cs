/*
 * Destroys its own game object once 1.5 seconds of update time have passed.
 */
using UnityEngine;

public class TowerGameFallingPiece : MonoBehaviour
{
    float timeToDestroy = 1.5f;

    void Update()
    {
        timeToDestroy -= Time.deltaTime;
        
        if(timeToDestroy <= 0)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Spins a planet at a random rate and gives the pull toward its centre.
 */
using UnityEngine;

public class DonutHopPlanet : MonoBehaviour
{
    float rotSpeed;
    float gravitationalForce = 15f;
    void Start()
    {
        // Integer speeds of −40 to −21 or 20 to 39 degrees per second about z, with each sign
        // equally likely.
        if (Random.Range(0, 2) == 0)
        {
            rotSpeed = Random.Range(-40, -20);
        }
        else
        {
            rotSpeed = Random.Range(20, 40);
        }
    }

    void Update()
    {
        Vector3 rotVector = new Vector3(0, 0, rotSpeed);
        transform.Rotate(rotVector*Time.deltaTime);
    }

    public Vector3 GetGravitationalVector(Transform t)
    {
        Vector3 dir = (transform.position) - t.position;
        return dir.normalized*gravitationalForce;
    }
}

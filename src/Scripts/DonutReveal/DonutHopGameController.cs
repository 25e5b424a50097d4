/*
 * Runs a planet-hopping game. Fire1 makes a grounded player jump. While airborne, the nearest
 * planet's gravity pulls the player. On landing, the player is parented to the planet and rides
 * its spin.
 */
using UnityEngine;

public class DonutHopGameController : MiniGameController
{

    [SerializeField] DonutHopPlanet[] planets;
    [SerializeField] DonutHopPlayer player;
    DonutHopPlanet planetAffectingPlayer;
    Vector3 defaultPlayerRotation = Vector3.zero;

    private void Update()
    {
        if (!player.IsMidair() && Input.GetButtonDown("Fire1")) {
            player.Jump();
        }
    }
    void FixedUpdate()
    {
        // The nearest planet is picked by plain distance each physics step. The field keeps the
        // last pick, so it is null only when planets is empty.
        float minSqrDist = 1000000;
        for (int i = 0; i < planets.Length; i++)
        {
            float dist = Vector3.Distance(planets[i].transform.position, player.transform.position);
            if (dist < minSqrDist)
            {
                minSqrDist = dist;
                planetAffectingPlayer = planets[i];
            }
        }
        if (planetAffectingPlayer != null)
        {
            Vector3 gravVector = planetAffectingPlayer.GetGravitationalVector(player.transform);
            if (player.IsMidair()) {
                player.ApplyGravForce(gravVector);
            }     

        
        }
    }

    public void AttachToPlanet(Transform t) {
        player.transform.parent = t;
    }
        
}

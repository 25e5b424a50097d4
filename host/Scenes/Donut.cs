using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_donut-hop: the player hops between donut planets, pulled in by the nearest one.
    public static partial class Scenes
    {
        public static void Donut()
        {
            DonutHopGameController game = Kit.Obj("GameController", null, "GameController").AddComponent<DonutHopGameController>();
            Round(game);
            GameCamera();
            Vector3[] places = { new Vector3(0f, -3.2f, 0f), new Vector3(0.8f, 0.8f, 0f) };
            DonutHopPlanet[] planets = new DonutHopPlanet[places.Length];
            for (int i = 0; i < places.Length; i++)
            {
                GameObject planet = Kit.Obj("planet" + (i + 1), places[i]);
                Sprites(planet, "donut");
                planet.AddComponent<CircleCollider2D>().radius = 1f;
                planets[i] = planet.AddComponent<DonutHopPlanet>();
            }
            Kit.Set(game, "planets", planets);
            GameObject player = Kit.Obj("player", new Vector3(0f, -1.2f, 0f), null, "Player");
            Sprites(player, "smooshy");
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            player.AddComponent<CircleCollider2D>().radius = 0.25f;
            Kit.Set(game, "player", player.AddComponent<DonutHopPlayer>());
        }
    }
}

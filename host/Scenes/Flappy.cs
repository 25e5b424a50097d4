using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_flappy-smooshy: the smooshy flaps through pipes that scroll in from the right, over two background layers.
    public static partial class Scenes
    {
        public static void Flappy()
        {
            GameCamera();
            GameObject go = Kit.Obj("FlappyGameController");
            BoxCollider2D tapArea = go.AddComponent<BoxCollider2D>();
            tapArea.size = new Vector2(6f, 10f);
            tapArea.isTrigger = true;
            FlappyGameController game = go.AddComponent<FlappyGameController>();
            Transform canvas = Round(game).transform;
            Kit.Label(game, "instText", canvas, "Tap to start");

            GameObject smooshyGo = Kit.Obj("smooshy");
            smooshyGo.transform.localScale = Vector3.one * 0.7f;
            Sprites(smooshyGo, "smooshy");
            smooshyGo.AddComponent<Rigidbody2D>().mass = 1.5f;
            smooshyGo.AddComponent<CircleCollider2D>();
            FlappyGameSmooshy smooshy = smooshyGo.AddComponent<FlappyGameSmooshy>();
            Kit.Field<ParticleSystem>(smooshy, "ps");
            Kit.Set(game, "smooshy", smooshy);

            Kit.Holder(game, "worldLayer0");
            FlappyLayer(game, 1, 5, new Vector3(6f, 3f, 1f), 0f, 0f);
            FlappyLayer(game, 2, 4, new Vector3(4f, 2f, 1f), 1f, 3f);

            GameObject obstacle = Kit.Prefab("obstaclePrefab");
            FlappyGameObstacle obs = obstacle.AddComponent<FlappyGameObstacle>();
            foreach (string side in new[] { "up", "down" })
            {
                Transform[] pipes = new Transform[2];
                for (int i = 0; i < 2; i++)
                {
                    GameObject pipe = Kit.Obj(side + "Pipe" + i, obstacle.transform);
                    pipe.transform.localScale = new Vector3(1f, 7f, 1f);
                    Sprites(pipe, side + "Pipe" + i);
                    pipe.AddComponent<BoxCollider2D>();
                    pipes[i] = pipe.transform;
                }
                Kit.Set(obs, side + "Array", pipes);
            }
            Kit.Set(game, "obstaclePrefab", obstacle);
            Kit.Set(game, "possibleFlaps", new[] { Kit.Clip("flap1"), Kit.Clip("flap2") });
            foreach (string source in new[] { "hitAS", "dingAS", "flapAS" })
                Kit.Field<AudioSource>(game, source).clip = Kit.Clip(source);
        }

        private static void FlappyLayer(FlappyGameController game, int layer, int count, Vector3 size, float minOffset, float maxOffset)
        {
            Kit.Holder(game, "worldLayer" + layer);
            Transform pool = Kit.Holder(game, "worldLayer" + layer + "Pool");
            for (int i = 0; i < count; i++)
            {
                GameObject bg = Kit.Obj("background" + layer + "_" + i, new Vector3(0f, layer == 1 ? -3.5f : 3f, 1f), pool);
                bg.transform.localScale = size;
                Sprites(bg, bg.name);
                FlappyGameBackgroundLayer background = bg.AddComponent<FlappyGameBackgroundLayer>();
                Kit.Set(background, "minOffsetX", minOffset);
                Kit.Set(background, "maxOffsetX", maxOffset);
            }
        }
    }
}

using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_mushy-maze: the maze is placed on a plane the AR camera finds; the ball rolls to where the camera aims.
    public static partial class Scenes
    {
        public static void Maze()
        {
            Camera camera = GameCamera(false);
            camera.transform.position = new Vector3(0f, 0.5f, -0.5f);
            camera.transform.LookAt(Vector3.zero);
            Transform world = Kit.Obj("mazeWorld").transform;
            MushyMazeController game = Kit.Obj("GameController", world, "GameController").AddComponent<MushyMazeController>();
            Kit.Set(game, "myUnityARCameraManager", Kit.Obj("myUnityARCameraManager").AddComponent<MyUnityARCameraManager>());
            Kit.Set(game, "generatePlanes", Kit.Obj("generatePlanes"));
            Transform canvas = Round(game).transform;

            Transform maze = Kit.Field(game, "maze", world).transform;
            BoxObject("floor", new Vector3(0f, -0.01f, 0f), new Vector3(0.6f, 0.02f, 0.6f), maze);
            for (int i = 0; i < 4; i++)
            {
                Vector3 side = Quaternion.Euler(0f, 90f * i, 0f) * new Vector3(0f, 0.025f, 0.3f);
                BoxObject("wall" + (i + 1), side, i % 2 == 0 ? new Vector3(0.6f, 0.05f, 0.02f) : new Vector3(0.02f, 0.05f, 0.6f), maze);
            }
            Kit.Field(game, "playerSpawn", maze).transform.localPosition = new Vector3(0f, 0.03f, 0f);
            Transform spawns = Kit.Field(game, "objectiveSpawns", maze).transform;
            for (int i = 0; i < 4; i++)
                Kit.Obj("spawn" + (i + 1), new Vector3(i % 2 == 0 ? -0.2f : 0.2f, 0.03f, i < 2 ? 0.2f : -0.2f), spawns);
            Kit.Field(game, "waypoint", world, false);

            GameObject player = MazePrefab(game, "playerPrefab", "Player");
            Rigidbody body = player.AddComponent<Rigidbody>();
            body.mass = 0.1f;
            player.AddComponent<SphereCollider>().radius = 0.025f;
            player.AddComponent<MushyMazePlayer>();
            GameObject target = MazePrefab(game, "targetPrefab", null);
            SphereCollider reach = target.AddComponent<SphereCollider>();
            reach.radius = 0.03f;
            reach.isTrigger = true;
            target.AddComponent<MushyMazeObjective>();

            GameObject setup = Kit.Field(game, "setupPanel", canvas);
            Kit.Button("backButton", setup.transform, game.ReturnToMainMenu);
            Kit.Label(game, "bottomPanel", setup.transform, "Point the camera at the floor");
            Kit.Button("playButton", Kit.Field(game, "placePanel", setup.transform, false).transform, game.InitGame);
            Transform panel = Kit.Field(game, "gamePanel", canvas, false).transform;
            foreach (string label in new[] { "timerText", "scoreText", "tapToStartText" })
                Kit.Label(game, label, panel, label == "tapToStartText" ? "Tap to start" : "");
            Kit.Button("resetButton", panel, game.ResetToSetupMenu);
        }

        private static GameObject MazePrefab(MushyMazeController game, string field, string tag)
        {
            GameObject go = Kit.Prefab(field);
            if (tag != null)
                go.tag = tag;
            go.layer = 2;
            Kit.Set(game, field, go);
            return go;
        }
    }
}

using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_piano ("Bestie Drop"): tiles fall in four lanes towards the chocolate lava; tap them, not the background.
    public static partial class Scenes
    {
        public static void Piano()
        {
            PianoGameController game = Kit.Obj("GameController", new Vector3(0f, 0f, 1f), null, "GameController").AddComponent<PianoGameController>();
            game.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(6f, 10f);
            Transform canvas = Round(game).transform;
            GameCamera();
            Kit.Label(game, "tapToStartText", canvas, "Tap to start");
            Transform world = TransformField(game, "worldTransform", null);
            Transform pool = TransformField(game, "piecesPool", world);
            for (int i = 0; i < 20; i++)
            {
                GameObject piece = Kit.Obj("piece" + (i + 1), pool);
                piece.AddComponent<AudioSource>().clip = Kit.Clip("note");
                piece.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                piece.AddComponent<BoxCollider2D>().size = new Vector2(1.8f, 2.3f);
                PianoGamePiece tile = piece.AddComponent<PianoGamePiece>();
                SpriteRenderer look = Kit.Field<SpriteRenderer>(tile, "mainRenderer");
                look.sprite = Kit.Sprite("bestieTile");
                look.transform.localScale = new Vector3(1.8f, 2.3f, 1f);
            }
            SpriteRenderer lava = Kit.Field<SpriteRenderer>(game, "chocolateLava", null);
            lava.sprite = Kit.Sprite("chocolateLava");
            lava.transform.localScale = new Vector3(8f, 2f, 1f);
            Sprites(Kit.Field(game, "mistakeGO"), "mistake");
            GameObject[] splashes = new GameObject[3];
            for (int i = 0; i < splashes.Length; i++)
            {
                splashes[i] = Kit.Obj("splash" + (i + 1), game.transform);
                ParticleSystem.MainModule main = splashes[i].AddComponent<ParticleSystem>().main;
                main.loop = false;
                main.duration = 0.5f;
                main.startLifetime = 0.5f;
                splashes[i].AddComponent<PianoGameSplashAnimation>();
            }
            Kit.Set(game, "splashes", splashes);
            Kit.Field<AudioSource>(game, "splashAS").clip = Kit.Clip("splash");
            Kit.Field<AudioSource>(game, "splashOnScreenAS").clip = Kit.Clip("splashOnScreen");
        }
    }
}

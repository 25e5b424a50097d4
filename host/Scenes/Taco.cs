using TMPro;
using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_taco-toss: swipe the tacos into the basket across the field, against the wind.
    public static partial class Scenes
    {
        public static void Taco()
        {
            TacoTossGameController game = Kit.Obj("GameController", null, "GameController").AddComponent<TacoTossGameController>();
            Transform canvas = Round(game).transform;
            GameCamera(false);
            Kit.Label(game, "instText", canvas, "Tap to start");
            Kit.Label(game, "tacosText", canvas, "3");
            Transform t = game.transform;
            Kit.Field<TextMeshPro>(game, "windMeterTxt", t).transform.position = new Vector3(2f, 3.5f, 0f);
            Kit.Field<SpriteRenderer>(game, "windMeterImg", t).transform.position = new Vector3(2f, 4f, 0f);
            Kit.Set(game, "pinwheelTop", Kit.Obj("pinwheelTop", new Vector3(-2f, 3.5f, 0f), t).transform);
            foreach (string field in new[] { "leavesPSLeft", "leavesPSRight" })
                Kit.Field<ParticleSystem>(game, field, t);
            Kit.Field<WindZone>(game, "windZone", t);
            Kit.Field<AudioSource>(game, "throwAS", t);
            Kit.Field<AudioSource>(game, "basketAS", t);
            GameObject wind = Kit.Obj("windAS", t);
            Kit.Set(game, "windAS", new[] { wind.AddComponent<AudioSource>(), wind.AddComponent<AudioSource>() });
            Kit.Set(game, "windClips", new[] { Kit.Clip("wind1"), Kit.Clip("wind2") });

            GameObject basket = Kit.Obj("basket", new Vector3(0f, -0.5f, 11f));
            Kit.Set(game, "basketBottom", Kit.Obj("basketBottom", basket.transform).AddComponent<SpriteRenderer>());
            BoxObject("HitChecker", Vector3.zero, new Vector3(2f, 0.2f, 2f), basket.transform);
            BoxObject("BasketSoundCheck", new Vector3(0f, 0.8f, 0f), new Vector3(2f, 0.6f, 2f), basket.transform).isTrigger = true;
            BoxObject("ground", new Vector3(0f, -4.5f, 20f), new Vector3(40f, 1f, 60f), null);

            GameObject pool = Kit.Field(game, "tacoPool", t);
            for (int i = 0; i < 3; i++)
            {
                GameObject taco = Kit.Obj("taco" + (i + 1), new Vector3(0f, -3f, 0f), pool.transform, "Taco");
                Sprites(taco, "taco");
                Rigidbody body = taco.AddComponent<Rigidbody>();
                body.mass = 2.5f;
                body.isKinematic = true;
                taco.AddComponent<SphereCollider>();
                taco.AddComponent<TacoTossGameTaco>();
            }
        }

        // An object at a place with a box collider of that size.
        private static BoxCollider BoxObject(string name, Vector3 position, Vector3 size, Transform parent)
        {
            BoxCollider box = Kit.Obj(name, position, parent).AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }
    }
}

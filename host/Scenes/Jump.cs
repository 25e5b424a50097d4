using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SmooshyHost
{
    // scn_minigame_mushy-jump: the player bounces up the pooled platforms, steered with the left and right buttons.
    public static partial class Scenes
    {
        public static void Jump()
        {
            MushyJumpGameController game = Kit.Obj("GameController", null, "GameController").AddComponent<MushyJumpGameController>();
            Transform canvas = Round(game).transform;
            GameCamera().gameObject.AddComponent<MushyJumpCameraFollow>();

            GameObject player = Kit.Obj("Player", new Vector3(0f, -2.5f, 0f), null, "Player");
            Sprites(player, "smooshy");
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            player.AddComponent<CircleCollider2D>().radius = 0.4f;
            MushyJumpPlayer jumper = player.AddComponent<MushyJumpPlayer>();
            GameObject jetpack = Kit.Field(jumper, "jetpackSprite", null, false);
            Sprites(jetpack, "jetpack");
            GameObject flame = Kit.Obj("jetpackFlame", Vector3.down * 0.5f, jetpack.transform);
            flame.AddComponent<ParticleSystem>();
            flame.AddComponent<MiniGameParticle>();
            Sprites(Kit.Field(jumper, "shieldSprite", null, false), "shield");
            JumpPlatform(Kit.Obj("startPlatform", new Vector3(0f, -3.5f, 0f)));
            Kit.Set(game, "platformPrefab", JumpPlatform(Kit.Prefab("platformPrefab")));
            GameObject cloud = Kit.Prefab("cloudPrefab");
            cloud.AddComponent<SpriteRenderer>();
            Kit.Set(cloud.AddComponent<MushyJumpCloud>(), "spriteVariations", Sprites(null, "cloud1", "cloud2"));
            Kit.Set(game, "cloudPrefab", cloud);
            GameObject enemy = JumpTrigger("enemyPrefab", game);
            Kit.Set(enemy.AddComponent<MushyJumpEnemy>(), "spriteVariations", Sprites(null, "enemy", "enemyCircling"));
            MushyJumpPowerUp powerUp = JumpTrigger("powerUpPrefab", game).AddComponent<MushyJumpPowerUp>();
            Kit.Set(powerUp, "spriteVariationJetpack", Kit.Sprite("jetpack"));
            Kit.Set(powerUp, "spriteVariationShield", Kit.Sprite("shield"));

            GameObject controls = Kit.Field(game, "panelGameControls", canvas);
            JumpButton("leftButton", controls.transform, jumper.OnLeftButtonPressed, jumper.OnLeftButtonReleased);
            JumpButton("rightButton", controls.transform, jumper.OnRightButtonPressed, jumper.OnRightButtonReleased);
            Kit.Label(game, "textScore", canvas, "0");
            Kit.Label(game, "textTapToStart", canvas, "Tap to start");
        }

        // A sprite renderer showing the first sprite on go (when given); returns the blank sprites named.
        private static Sprite[] Sprites(GameObject go, params string[] names)
        {
            Sprite[] sprites = names.Select(Kit.Sprite).ToArray();
            if (go != null)
                go.AddComponent<SpriteRenderer>().sprite = sprites[0];
            return sprites;
        }

        private static GameObject JumpPlatform(GameObject go)
        {
            go.AddComponent<SpriteRenderer>();
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1.2f, 0.3f);
            box.isTrigger = true;
            MushyJumpPlatform platform = go.AddComponent<MushyJumpPlatform>();
            Kit.Set(platform, "spriteVariations", Sprites(null, "platform1", "platform2", "platform3"));
            foreach (string type in new[] { "Bouncy", "Moving", "Cloud" })
                Kit.Set(platform, "spriteVariation" + type, Kit.Sprite(type.ToLower()));
            return go;
        }

        private static GameObject JumpTrigger(string field, MushyJumpGameController game)
        {
            GameObject go = Kit.Prefab(field);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            Kit.Set(game, field, go);
            return go;
        }

        private static void JumpButton(string name, Transform parent, UnityAction down, UnityAction up)
        {
            EventTrigger trigger = Kit.Obj(name, parent).AddComponent<EventTrigger>();
            foreach ((EventTriggerType type, UnityAction call) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
                entry.callback.AddListener(call);
                trigger.triggers.Add(entry);
            }
        }
    }
}

using System.Linq;
using TMPro;
using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_match3: a 7x7 board of pooled pieces (5 colours, each with line, bomb and star looks), swapped by taps or drags.
    public static partial class Scenes
    {
        public static void Match3()
        {
            GameCamera();
            GameObject go = Kit.Obj("Match3Controller");
            GameObject extra = Kit.Obj("extraAudio", go.transform);
            for (int i = 0; i < 3; i++)
                extra.AddComponent<AudioSource>();
            Match3Controller game = go.AddComponent<Match3Controller>();
            Transform canvas = Round(game).transform;
            foreach (string label in new[] { "levelText", "targetText", "instText" })
                Kit.Label(game, label, canvas, label == "instText" ? "Tap to start" : "");
            Kit.Field<RectTransform>(game, "meterMask", canvas).sizeDelta = new Vector2(400f, 40f);
            foreach (string source in new[] { "comboAS", "levelAS" })
                Kit.Field<AudioSource>(game, source);
            foreach (string clip in new[] { "comboclip1", "comboclip2", "comboclip3", "lineClip", "bombClip", "combinationClip", "starClip" })
                Kit.Set(game, clip, Kit.Clip(clip));

            Transform world = Kit.Holder(game, "worldTransform");
            Kit.Field<TextMeshPro>(game, "movesCountText", world);
            Transform piecePool = Kit.Holder(game, "piecePool", world);
            string[] colours = { "red", "navy", "yellow", "purple", "pink" };
            Sprite star = Kit.Sprite("star");
            Sprite[][] looks = new[] { "", "Hor", "Ver", "Bom" }.Select(look => colours.Select(c => Kit.Sprite(c + look)).ToArray()).ToArray();
            for (int i = 0; i < 60; i++)
            {
                GameObject piece = Kit.Obj("piece" + i, piecePool);
                piece.transform.localScale = Vector3.one * 0.6f;
                piece.AddComponent<SpriteRenderer>().sprite = looks[0][0];
                piece.AddComponent<BoxCollider2D>();
                Match3Piece m = piece.AddComponent<Match3Piece>();
                Kit.Set(m, "mulSprite", star);
                Kit.Set(m, "regSprites", looks[0]);
                Kit.Set(m, "horSprites", looks[1]);
                Kit.Set(m, "verSprites", looks[2]);
                Kit.Set(m, "bomSprites", looks[3]);
            }

            foreach (string pool in new[] { "matchParticlesPool", "bomb3ParticlesPool", "bomb4ParticlesPool", "vertParticlesPool", "horiParticlesPool", "starParticlesPool" })
            {
                Transform holder = Kit.Holder(game, pool, world);
                for (int i = 0; i < 7; i++)
                    Particle(Kit.Obj(pool.Replace("Pool", "") + i, holder, null, false), 0.5f);
            }
            Kit.Field<ParticleSystem>(game, "levelUpPS", world);
            Kit.Set(game, "levelPSHolder", Enumerable.Range(1, 5).Select(i => Kit.Obj("levelPS" + i, canvas, null, false)).ToArray());
        }

        // A pooled effect: plays when switched on and switches itself off after a while.
        private static void Particle(GameObject go, float lifetime)
        {
            go.AddComponent<ParticleSystem>();
            Kit.Set(go.AddComponent<MiniGameParticle>(), "timeToDisable", lifetime);
        }
    }
}

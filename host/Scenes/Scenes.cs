using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmooshyHost
{
    // The scenes, built in code as the scene files would hold them (the scene files can't be shipped).
    public static partial class Scenes
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
        {
            { "scn_master", Master },
            { "scn_misc_ar-smooshy", ARSmooshy },
            { "scn_misc_selfie", Selfie },
            { "scn_misc_ar-selfie", ARSelfie },
            { "scn_minigame_flappy-smooshy", Flappy },
            { "scn_minigame_bestie-tower", Tower },
            { "scn_minigame_match3", Match3 },
            { "scn_minigame_memory", Memory },
            { "scn_minigame_bubbles", Bubbles },
            { "scn_minigame_mushy-jump", Jump },
            { "scn_minigame_donut-hop", Donut },
            { "scn_minigame_squish-a-smooshy", Squish },
            { "scn_minigame_taco-toss", Taco },
            { "scn_minigame_piano", Piano },
            { "scn_minigame_mushy-maze", Maze },
        };

        public static void Build(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.Log("[Host] no scene named " + name);
                return;
            }
            Kit.Begin();
            build();
            Kit.End();
        }
    }
}

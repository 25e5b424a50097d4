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

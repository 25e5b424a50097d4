using System;
using System.IO;
using SmooshyHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Smooshy.Tests
{
    // The stand-in engine is one static world: each test starts it anew from a fresh save folder.
    public abstract class World
    {
        protected readonly string save = Path.Combine(Path.GetTempPath(), "smooshy-tests", Guid.NewGuid().ToString("N"));

        // A new run: AppManager's statics as the app starts them.
        protected void Start(string scene)
        {
            AppManager.language = "en-US";
            AppManager.showRedeemAnnounceScreen = AppManager.pointAtARButton = AppManager.hasShownSaleScreenWhenOutOfCandy = false;
            Game.Start(save, scene);
        }

        protected static string Text(string name) => Game.Find(name).GetComponent<TMPro.TMP_Text>().text;
    }
}

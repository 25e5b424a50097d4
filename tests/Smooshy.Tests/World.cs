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

        protected void Start(string scene)
        {
            Game.Start(save, scene);
        }
    }
}

// Stand-in for Unity's Time: advanced by Engine.Step, one frame of Engine.FrameTime at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; private set; } = 1f / 60f;
        public static float time => (float)now;
        public static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            deltaTime = frameTime;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
            deltaTime = Engine.FrameTime;
        }
    }
}

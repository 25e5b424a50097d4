// Stand-in for Unity's Screen: a fixed portrait phone screen of 1080 x 1920 pixels.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}

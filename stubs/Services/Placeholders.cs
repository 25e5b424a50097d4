// Stand-ins for SDK namespaces the scripts only name in a using (Fyber, Facebook, spatial tracking, social platforms): one placeholder type each.
namespace FyberPlugin
{
    public static class Fyber { }
}

namespace Facebook.Unity
{
    public static class FB { }
}

namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour { }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { }
}

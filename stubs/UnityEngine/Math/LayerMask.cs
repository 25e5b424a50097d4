// Stand-in for Unity's LayerMask and the project's layer names (TagManager): built-in layers plus the game's own.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the user layers the scripts name; 10 is the AR plane layer the AR scripts cast against.
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Smooshy", "Food", "ARPlane", "Ignore Smooshy" };

        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return System.Array.IndexOf(names, layerName);
        }
    }
}

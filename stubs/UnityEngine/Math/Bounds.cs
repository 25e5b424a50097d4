// Stand-in for Unity's Bounds: an axis-aligned box given by center and extents.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Center, m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 size => m_Extents * 2f;

        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }
}

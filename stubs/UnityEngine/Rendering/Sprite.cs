// Stand-in for Unity's Texture, Texture2D and Sprite: blank placeholder assets that only have a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private float m_PixelsPerUnit = 100f;

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal Vector2 normalizedPivot => m_Pivot;
        internal Vector2 unitSize => new Vector2(rect.width / m_PixelsPerUnit, rect.height / m_PixelsPerUnit);
        public Bounds bounds
        {
            get
            {
                Vector2 s = unitSize;
                return new Bounds(new Vector3((0.5f - m_Pivot.x) * s.x, (0.5f - m_Pivot.y) * s.y, 0f), new Vector3(s.x, s.y, 0f));
            }
        }

        private Sprite() { }

        // For the host: a blank 100x100 pixel sprite (1x1 world unit) with that name.
        public Sprite(string name) : this()
        {
            this.name = name;
            texture = new Texture2D(100, 100);
            rect = new Rect(0f, 0f, 100f, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { name = texture != null ? texture.name : "", texture = texture, rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit };
        }
    }
}

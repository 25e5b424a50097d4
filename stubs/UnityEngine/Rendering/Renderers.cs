// Stand-in for Unity's Renderer, SpriteRenderer, SkinnedMeshRenderer, Projector and WindZone: they keep their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1 }
    public enum SpriteTileMode { Continuous = 0 }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size;

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public SpriteDrawMode drawMode { get; set; }
        public SpriteTileMode tileMode { get; set; }
        public float adaptiveModeThreshold { get; set; } = 0.5f;

        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (drawMode == SpriteDrawMode.Simple && value != null) m_Size = value.unitSize; }
        }

        // As Unity: the size drawn in Sliced mode; in Simple mode the sprite's size is drawn.
        public Vector2 size { get => m_Size; set => m_Size = value; }

        // World-space box of the drawn sprite: its local rectangle moved by the transform's position, rotation and lossyScale.
        public Bounds bounds
        {
            get
            {
                Vector3 pos = transform.position;
                if (m_Sprite == null) return new Bounds(pos, Vector3.zero);
                Vector2 s = drawMode == SpriteDrawMode.Simple ? m_Sprite.unitSize : m_Size;
                Vector2 p = m_Sprite.normalizedPivot;
                Vector3 scale = transform.lossyScale;
                Quaternion rot = transform.rotation;
                Vector3 lo = Vector3.zero, hi = Vector3.zero;
                for (int i = 0; i < 4; i++)
                {
                    float x = ((i & 1) - p.x) * s.x, y = ((i >> 1) - p.y) * s.y;
                    Vector3 c = pos + rot * new Vector3(x * scale.x, y * scale.y, 0f);
                    if (i == 0) { lo = c; hi = c; continue; }
                    lo = new Vector3(Mathf.Min(lo.x, c.x), Mathf.Min(lo.y, c.y), Mathf.Min(lo.z, c.z));
                    hi = new Vector3(Mathf.Max(hi.x, c.x), Mathf.Max(hi.y, c.y), Mathf.Max(hi.z, c.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private List<float> m_BlendShapeWeights = new List<float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            while (m_BlendShapeWeights.Count <= index) m_BlendShapeWeights.Add(0f);
            m_BlendShapeWeights[index] = value;
        }

    }

    public sealed class Projector : Behaviour { }

    public class WindZone : Component
    {
        public float windMain { get; set; } = 1f;
    }
}

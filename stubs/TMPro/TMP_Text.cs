// Stand-in for TextMesh Pro (TMP_Text, TextMeshPro, TextMeshProUGUI, TMP_InputField, TMP_FontAsset, link and character info): text and settings are kept; nothing is laid out or drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public enum TMP_VertexDataUpdateFlags { All = 255 }

    public struct TMP_CharacterInfo
    {
        public int materialReferenceIndex;
        public int vertexIndex;
        public bool isVisible;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public struct TMP_LinkInfo
    {
        internal string m_Id;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public string GetLinkID() => m_Id;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo;
        public TMP_LinkInfo[] linkInfo;
        public TMP_MeshInfo[] meshInfo;

        // Rich-text tags are left out of the characters; <link="ID">...</link> become linkInfo entries.
        internal TMP_TextInfo(string text)
        {
            var chars = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            string linkId = null;
            int linkStart = 0;
            text = text ?? "";
            for (int i = 0; i < text.Length; i++)
            {
                int end = text[i] == '<' ? text.IndexOf('>', i) : -1;
                string tag = end > i + 1 ? text.Substring(i + 1, end - i - 1) : null;
                if (tag != null && tag.StartsWith("link="))
                {
                    linkId = tag.Substring(5).Trim('"', '\'');
                    linkStart = chars.Count;
                    i = end;
                    continue;
                }
                if (tag == "/link" && linkId != null)
                {
                    links.Add(new TMP_LinkInfo { m_Id = linkId, linkTextfirstCharacterIndex = linkStart, linkTextLength = chars.Count - linkStart });
                    linkId = null;
                    i = end;
                    continue;
                }
                if (tag != null && (char.IsLetter(tag[0]) || tag[0] == '/' || tag[0] == '#') && !tag.Contains(" ")) { i = end; continue; }
                chars.Add(new TMP_CharacterInfo { vertexIndex = chars.Count * 4, isVisible = !char.IsWhiteSpace(text[i]) });
            }
            characterInfo = chars.ToArray();
            linkInfo = links.ToArray();
            var colors = new Color32[chars.Count * 4];
            for (int i = 0; i < colors.Length; i++) colors[i] = new Color32(255, 255, 255, 255);
            meshInfo = new[] { new TMP_MeshInfo { colors32 = colors } };
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";
        private TMP_TextInfo m_TextInfo;

        // Kept exactly as set, rich-text tags included.
        public string text { get => m_text; set { m_text = value; m_TextInfo = null; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public float lineSpacing { get; set; }
        public TMP_TextInfo textInfo => m_TextInfo ?? (m_TextInfo = new TMP_TextInfo(m_text));

        // Nothing is drawn, so there are no vertices to refresh.
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public static class TMP_TextUtilities
    {
        // The simple version: the stand-in has no text layout, so a position inside the text's rectangle
        // (its world position ± half its sizeDelta × lossyScale, compared as is: no camera conversion)
        // hits the first link, if the text has one; else -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text.textInfo.linkInfo.Length == 0) return -1;
            Vector3 p = text.transform.position, s = text.transform.lossyScale;
            Vector2 size = text.rectTransform != null ? text.rectTransform.sizeDelta : Vector2.zero;
            bool inside = Mathf.Abs(position.x - p.x) <= size.x * 0.5f * Mathf.Abs(s.x) && Mathf.Abs(position.y - p.y) <= size.y * 0.5f * Mathf.Abs(s.y);
            return inside ? 0 : -1;
        }
    }
}

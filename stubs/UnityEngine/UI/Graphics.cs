// Stand-in for Unity's UnityEngine.UI graphics (Graphic, Text, Image, Shadow, mesh effects): they hold
// what is set on them; nothing is drawn. A mesh effect works on the vertex list it is handed, as in Unity.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultMaterial;
        protected Material m_Material;
        private Color _color = Color.white;
        private bool _raycastTarget = true;

        static Graphic()
        {
            Engine.Resetting += () => _defaultMaterial = null;
        }

        // The one material every Graphic without its own shares, as in Unity.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (_defaultMaterial == null)
                {
                    _defaultMaterial = new Material(Shader.Find("UI/Default"));
                    _defaultMaterial.name = "Default UI Material";
                }
                return _defaultMaterial;
            }
        }

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public Font font;
        public int fontSize = 14;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        // The RectTransform takes the sprite's pixel size; a blank placeholder sprite has none and leaves it.
        public override void SetNativeSize()
        {
            Sprite s = sprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null || s.rect.width <= 0f || s.rect.height <= 0f)
            {
                return;
            }
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    // The vertices of a Graphic's mesh; the triangle stream lists three vertices per triangle.
    public class VertexHelper
    {
        private readonly List<UIVertex> _verts = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public void Clear()
        {
            _verts.Clear();
            _indices.Clear();
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices)
            {
                stream.Add(_verts[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = _verts.Count;
            for (int i = 0; i < verts.Count; i++)
            {
                _verts.Add(verts[i]);
                _indices.Add(start + i);
            }
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        public bool useGraphicAlpha = true;

        // Copies the vertices [start, end) to the end of the list; the ones left in place become the shadow,
        // moved by (x, y) and tinted with the colour, so the shadow is drawn under the original.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            int needed = verts.Count + end - start;
            if (verts.Capacity < needed)
            {
                verts.Capacity = needed;
            }
            for (int i = start; i < end; i++)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
                Color32 c = color;
                if (useGraphicAlpha)
                {
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                }
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}

// Stand-in for Unity's rendering objects (Renderer, SpriteRenderer, MeshRenderer, TextMesh, Canvas, CanvasGroup,
// Material, Shader, Texture, Texture2D, Sprite, Font): they hold what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        // Every name is a shader here (there is no art to miss); the same name gives the same shader.
        public static Shader Find(string name)
        {
            Shader s;
            // Unity's Shader.Find gives null for a name it has no shader for; here a name not yet
            // asked for gets a new shader, kept in _shaders, so a later call with that name
            // returns the same object.
            if (!_shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                _shaders[name] = s;
            }
            return s;
        }

        // One id per property name, stable for the run.
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }
    }

    // Properties are kept by id; a name and its PropertyToID id reach the same value.
    public class Material : Object
    {

        private Dictionary<int, float> _floats = new Dictionary<int, float>();
        private Dictionary<int, Color> _colors = new Dictionary<int, Color>();

        public Shader shader;
        public int renderQueue = -1;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            _floats = new Dictionary<int, float>(source._floats);
            _colors = new Dictionary<int, Color>(source._colors);
            mainTexture = source.mainTexture;
        }

        private Material()
        {
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            float v;
            return _floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Makes a texture whose width and height stay 0 and that holds no pixels; Unity's
        /// Texture2D has no constructor without a width and height.
        /// </summary>
        public Texture2D()
        {
        }
    }

    public class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit = 100f;

        // A blank sprite (no texture, no size): what stands for art that is not here.
        public Sprite()
        {
        }

        public Rect rect
        {
            get { return _rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // pivot is given as a fraction of the rect, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s._texture = texture;
            s._rect = rect;
            s._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s._pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public class Font : Object
    {
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;
        private Material _sharedMaterial;

        public int sortingOrder;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // The renderer's own copy of its shared material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
                    _material.name = (_sharedMaterial != null ? _sharedMaterial.name : "Default") + " (Instance)";
                }
                return _material;
            }
            set
            {
                _material = value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        private string _text = "";
        public float characterSize = 1f;
        public Color color = Color.white;

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        private int _sortingOrder;

        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public bool overrideSorting;

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = Mathf.Clamp(value, -32768, 32767); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }
}

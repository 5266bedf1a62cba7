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
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        private Dictionary<int, float> _floats = new Dictionary<int, float>();
        private Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();

        public Shader shader;
        public int renderQueue = -1;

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
            _textures = new Dictionary<int, Texture>(source._textures);
        }

        private Material()
        {
        }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTexId); }
            set { SetTexture(MainTexId, value); }
        }

        public bool HasProperty(string name)
        {
            return HasProperty(Shader.PropertyToID(name));
        }

        public bool HasProperty(int nameID)
        {
            return _floats.ContainsKey(nameID) || _colors.ContainsKey(nameID) || _textures.ContainsKey(nameID);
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

        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public void SetInt(int nameID, int value)
        {
            SetFloat(nameID, value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            Color c;
            return _colors.TryGetValue(nameID, out c) ? c : (nameID == ColorId ? Color.white : Color.clear);
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            _textures[nameID] = value;
        }

        public Texture GetTexture(string name)
        {
            return GetTexture(Shader.PropertyToID(name));
        }

        public Texture GetTexture(int nameID)
        {
            Texture t;
            return _textures.TryGetValue(nameID, out t) ? t : null;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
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

        public Texture2D texture
        {
            get { return _texture; }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        public Rect textureRect
        {
            get { return _rect; }
        }

        // In pixels from the rect's bottom-left corner.
        public Vector2 pivot
        {
            get { return _pivot; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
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
        public Material material;
        public int fontSize;
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;
        private Material _sharedMaterial;

        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return _material != null ? _material : _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _material = null;
            }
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
        public bool flipX;
        public bool flipY;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        private string _text = "";

        public Font font;
        public int fontSize;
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
        public string sortingLayerName = "Default";

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = Mathf.Clamp(value, -32768, 32767); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }
}

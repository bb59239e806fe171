// Stands in for the engine's rendering side: renderers, sprites, textures, materials, shader globals, cameras,
// the animator, canvas groups and sorting groups. Nothing is drawn: each keeps the values set, a renderer's bounds
// come from its sprite's size and its transform, and a camera converts points as an orthographic camera does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    public enum RenderTextureFormat
    {
        Default = 7,
    }

    public enum CameraClearFlags
    {
        SolidColor = 2,
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are ignored here, and only the size is kept.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        public bool useMipMap { get; set; }

        /// <summary>
        /// Does nothing here, while Unity frees the texture's GPU memory.
        /// </summary>
        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        internal Vector2 m_Size;

        internal Sprite()
        {
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Vector4> m_Values = new Dictionary<string, Vector4>();

        public void SetFloat(string name, float value)
        {
            m_Values[name] = new Vector4(value, 0, 0, 0);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Values[name] = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        public static void SetGlobalColor(string name, Color value)
        {
            s_Globals[name] = value;
        }

        public static Color GetGlobalColor(string name)
        {
            return s_Globals.TryGetValue(name, out var v) && v is Color c ? c : new Color(0, 0, 0, 0);
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_Globals[name] = value;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            s_Globals[name] = value;
        }
    }

    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        internal Material m_Material;
        [NonSerialized] bool m_OwnMaterial;
        [NonSerialized] readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder { get; set; }

        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    var m = new Material { name = m_Material ? m_Material.name + " (Instance)" : "Default (Instance)", mainTexture = m_Material ? m_Material.mainTexture : null };
                    if (m_Material)
                        foreach (var kv in m_Material.m_Colors)
                            m.m_Colors[kv.Key] = kv.Value;
                    m_Material = m;
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnMaterial = true;
            }
        }

        internal virtual Vector2 LocalSize
        {
            get { return Vector2.zero; }
        }

        /// <summary>
        /// The rectangle is centred on the transform's origin. A sprite's pivot plays no part, and
        /// renderers other than sprites give a point at that origin. Unity uses the sprite's pivot
        /// or the mesh's extents instead.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector2 s = LocalSize * 0.5f;
                var b = new Bounds(transform.TransformPoint(new Vector3(-s.x, -s.y, 0)), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(s.x, -s.y, 0)));
                b.Encapsulate(transform.TransformPoint(new Vector3(-s.x, s.y, 0)));
                b.Encapsulate(transform.TransformPoint(new Vector3(s.x, s.y, 0)));
                return b;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.m_Values.Clear();
            foreach (var kv in m_Block.m_Values)
                properties.m_Values[kv.Key] = kv.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.m_Values.Clear();
            foreach (var kv in properties.m_Values)
                m_Block.m_Values[kv.Key] = kv.Value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        internal Sprite m_Sprite;
        internal Color m_Color = Color.white;
        internal Vector2 m_Size;
        internal bool m_SizeSet;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Vector2 size
        {
            get { return m_SizeSet ? m_Size : m_Sprite ? m_Sprite.m_Size : Vector2.zero; }
            set
            {
                m_Size = value;
                m_SizeSet = true;
            }
        }

        internal override Vector2 LocalSize
        {
            get { return m_Sprite ? size : Vector2.zero; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteMask : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool allowDynamicResolution { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; }
        public RenderTexture targetTexture { get; set; }
        internal int m_RenderCount;

        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.SceneObjects())
                    if (go.m_Tag == "MainCamera" && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c && c.enabled)
                            return c;
                    }
                return null;
            }
        }

        Vector2 PixelSize
        {
            get { return targetTexture ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height); }
        }

        Vector2 HalfExtents
        {
            get
            {
                Vector2 px = PixelSize;
                return new Vector2(orthographicSize * px.x / px.y, orthographicSize);
            }
        }

        /// <summary>
        /// Uses orthographic math even when orthographic is false, where Unity projects in
        /// perspective. The same holds for the other two conversions.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = HalfExtents;
            return new Vector3(d.x / (2 * h.x) + 0.5f, d.y / (2 * h.y) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = HalfExtents;
            var d = new Vector3((position.x - 0.5f) * 2 * h.x, (position.y - 0.5f) * 2 * h.y, position.z);
            return transform.position + transform.rotation * d;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Vector2 px = PixelSize;
            return new Vector3(v.x * px.x, v.y * px.y, v.z);
        }

        /// <summary>
        /// Only counts the call here, while Unity draws the camera's view into its target.
        /// </summary>
        public void Render()
        {
            m_RenderCount++;
        }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        internal readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float v) ? v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        /// <summary>
        /// Triggers are only collected and never reset here, unlike Unity, where a transition that
        /// uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}

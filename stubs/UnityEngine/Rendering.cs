// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's rendering types
// (Renderer, MeshRenderer, SpriteRenderer, LineRenderer, Material, Texture, Sprite, Font, TextMesh, Light).
// Nothing is drawn: each keeps what is set, so the game can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials;

        public bool enabled = true;
        public bool useLightProbes;
        public Transform lightProbeAnchor;

        // A renderer with nothing set gets one plain material, as the engine's default one.
        Material[] Materials()
        {
            if (_materials == null || _materials.Length == 0)
                _materials = new Material[] { new Material() { name = "Default-Material" } };
            return _materials;
        }

        /// <summary>The first material. The stand-in does not copy it per renderer: it is the shared one.</summary>
        public Material material
        {
            get { return Materials()[0]; }
            set
            {
                // A new array, so that a clone made field by field never shares the change.
                Material[] list = (Material[])Materials().Clone();
                list[0] = value;
                _materials = list;
            }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        /// <summary>A copy of the material list; setting it replaces the list.</summary>
        public Material[] materials
        {
            get { return (Material[])Materials().Clone(); }
            set { _materials = value == null ? null : (Material[])value.Clone(); }
        }

        /// <summary>World box: centered on the transform's position, sized by its world scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = { Vector3.zero, Vector3.forward }; // a new line renderer has two points, as in Unity
        Color _startColor = Color.white, _endColor = Color.white;
        float _startWidth = 1f, _endWidth = 1f;

        public void SetColors(Color start, Color end) { _startColor = start; _endColor = end; }

        public void SetWidth(float start, float end) { _startWidth = start; _endWidth = end; }

        public void SetVertexCount(int count) { Array.Resize(ref _positions, Math.Max(0, count)); }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            Vector3[] list = (Vector3[])_positions.Clone(); // never shared with a clone
            list[index] = position;
            _positions = list;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public int renderQueue = 2000;

        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Material material;
    }

    /// <summary>3D text; the stand-in keeps the text and its look.</summary>
    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float lineSpacing = 1f;
        public TextAnchor anchor;
    }

    public class Light : Behaviour { }
}

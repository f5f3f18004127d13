// Stand-in for the game engine's rendering types: a plain replacement written for these scripts, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Cameras, materials, sprites and textures keep their values in memory and draw nothing.
    /// Visibility is a box test against the main camera's orthographic view, and textures hold
    /// their pixels as colours in rows from the bottom up.
    /// </summary>
    public enum FilterMode { Point }

    public enum TextureFormat { ARGB32 }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // The camera's pixel rectangle on the screen.
        Rect Pixels => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        // The world the camera sees (orthographic): 2 x orthographicSize high, centred on the camera.
        internal Rect View
        {
            get
            {
                Rect p = Pixels;
                float h = orthographicSize, w = p.height > 0f ? h * p.width / p.height : 0f;
                Vector3 c = transform.position;
                return new Rect(c.x - w, c.y - h, 2f * w, 2f * h);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect v = View, p = Pixels;
            return new Vector3(p.x + (position.x - v.x) / v.width * p.width, p.y + (position.y - v.y) / v.height * p.height,
                position.z - transform.position.z);
        }
    }

    // Keeps the values set, by property id (Shader.PropertyToID of the name).
    public class Material : Object
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetFloat(string name, float value) => floats[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public void SetColor(string name, Color value) => colors[Shader.PropertyToID(name)] = value;
    }

    public class Shader : Object
    {
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class SpriteRenderer : Component
    {
        Material mat;

        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public bool enabled { get; set; } = true;
        public Material sharedMaterial => mat ??= new Material();

        // Whether its bounds meet the main camera's view.
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || cam == null) return false;
                Bounds b = bounds;
                Rect v = cam.View;
                return b.max.x >= v.xMin && b.min.x <= v.xMax && b.max.y >= v.yMin && b.min.y <= v.yMax;
            }
        }

        // A sprite's size (at its pixels per unit) scaled by the transform, centred on the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = sprite != null ? sprite.bounds.size : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x) * size.x, Math.Abs(s.y) * size.y, 0f));
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; }
        public virtual int height { get; }
        public FilterMode filterMode { get; set; }
        public Vector2 texelSize => new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height);
    }

    public class Texture2D : Texture
    {
        readonly int w, h;
        internal readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// The format and mipChain arguments are ignored, so pixels are always kept as Color values
        /// with no mipmaps, whereas Unity creates the texture in the given format and builds a mip
        /// chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public override int width => w;
        public override int height => h;

        // Origin bottom left; outside the texture the nearest edge pixel.
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            // Unity instead clamps or repeats out-of-range coordinates according to the texture's
            // wrapMode.
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));

        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        internal Sprite(Texture2D texture, Rect rect, float pixelsPerUnit)
        {
            this.texture = texture;
            bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        }

        public Texture2D texture { get; }
        public Bounds bounds { get; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

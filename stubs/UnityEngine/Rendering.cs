// Stand-in for Unity's engine (Camera, Light, Renderer, Material, Shader, Texture, Sprite, Font): keep the state set on them and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Matrix4x4? projection;
        /// <summary>
        /// Fixed here; Unity's Camera.fieldOfView can be set.
        /// </summary>
        const float fieldOfView = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float aspect => (float)Screen.width / Screen.height;
        public Matrix4x4 projectionMatrix
        {
            get => projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set => projection = value;
        }

        Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return transform.TransformPoint(new Vector3((p.x / Screen.width - 0.5f) * 2f * h * aspect, (p.y / Screen.height - 0.5f) * 2f * h, p.z));
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, ScreenToWorldPoint(new Vector3(p.x, p.y, farClipPlane)) - near);
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Light : Behaviour { }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Here this is true for any enabled renderer on an active object; Unity's isVisible is
        /// true only while some camera renders it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        // Reading material or materials gives this renderer its own copies, as Unity does.
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m is null ? null : new Material(m)).ToArray(); instanced = true; }
                return shared;
            }
            set { shared = value ?? new Material[0]; instanced = true; }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) => this.shader = shader;
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
        }
        Material() { }
        public Shader shader { get; set; }
        public Color color { get => props.TryGetValue("_Color", out var c) ? (Color)c : Color.white; set => props["_Color"] = value; }
        public Texture mainTexture { get => props.TryGetValue("_MainTex", out var t) ? (Texture)t : null; set => props["_MainTex"] = value; }
        public void SetTextureOffset(string n, Vector2 offset) => props[n + "_ST.offset"] = offset;
        public void SetTextureScale(string n, Vector2 scale) => props[n + "_ST.scale"] = scale;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Never null here; Unity's Shader.Find gives null for a name that no shader has.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Keeps the encoded image it was loaded from; reads the size of PNG and JPEG data, decodes no pixels.
    public class Texture2D : Texture
    {
        byte[] encoded;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16); height = BigEndian(data, 20);
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF && !(data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3))
                    i += 2 + (data[i + 2] << 8 | data[i + 3]);
                if (i + 9 >= data.Length || data[i] != 0xFF) return false;
                height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8];
            }
            else return false;
            encoded = data;
            return true;
        }
        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
        /// <summary>
        /// This gives null unless PNG data was loaded; Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() => encoded is not null && encoded[0] == 0x89 ? encoded : null;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here; Unity's sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public sealed class Font : Object { }
}

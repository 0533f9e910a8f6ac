// Stand-in for the Unity engine: renderers, materials, textures, text meshes and particles.
// Nothing is drawn; each keeps what was set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }

    /// <summary>Holds colour and texture properties by name; a new one has "_Color" (white) and "_MainTex".</summary>
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { name = "Default-Diffuse"; colors["_Color"] = Color.white; textures["_MainTex"] = null; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { textures["_MainTex"] = value; } }
        public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName); }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    /// <summary>
    /// Starts with one default material. material/materials give this renderer its own copies the first
    /// time, as Unity does; sharedMaterial is the one in use without copying.
    /// </summary>
    public class Renderer : Component
    {
        Material[] mats = new Material[] { new Material() };
        bool[] own = new bool[] { false };

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) { mats = new Material[1]; own = new bool[1]; } mats[0] = value; own[0] = false; }
        }

        public Material material
        {
            get { if (mats.Length == 0) return null; Own(0); return mats[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set { mats = (Material[])value.Clone(); own = new bool[mats.Length]; }
        }

        void Own(int i)
        {
            if (own[i] || mats[i] == null) return;
            mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            own[i] = true;
        }

        // A copied object makes its own copies again on first use.
        internal override void OnCloned() { own = new bool[mats.Length]; }
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        byte[] loaded;

        /// <summary>
        /// Keeps a PNG's bytes and takes the size from its header; other data leaves an 8x8 texture
        /// without an image and returns false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            bool isPng = data != null && data.Length >= 24;
            for (int i = 0; isPng && i < PngSignature.Length; i++) isPng = data[i] == PngSignature[i];
            if (!isPng) { w = h = 8; loaded = null; return false; }
            w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            loaded = (byte[])data.Clone();
            return true;
        }

        /// <summary>The PNG it loaded, or else a valid PNG of this size (transparent RGBA pixels).</summary>
        public byte[] EncodeToPNG()
        {
            if (loaded != null) return (byte[])loaded.Clone();
            MemoryStream png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)w);
            BigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + 4 * w];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }
}

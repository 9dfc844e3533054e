// Stands in for the Unity engine: textures, sprites, materials, text assets, Resources and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
            this.format = format;
        }
        public TextureFormat format { get; private set; }
        public override int width { get; set; }
        public override int height { get; set; }

        /// <summary>
        /// Unity clamps or repeats coordinates that fall outside the texture, depending on
        /// wrapMode; this stub always clamps and ignores wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub keeps its pixels only in the
        /// array, so it has nothing to upload.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        // Unity's Resize gives the texture new, undefined contents; here they are cleared.
        public bool Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[Math.Max(0, newWidth * newHeight)];
            return true;
        }

        internal static Texture2D Blank(int w, int h, string name)
        {
            Texture2D t = new Texture2D(w, h) { name = name };
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white;
            return t;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }

        internal static Sprite Blank(string name)
        {
            Sprite s = Create(Texture2D.Blank(4, 4, name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity gives null for a shader name it cannot find; this stub always returns a new Shader
        /// with that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        /// <summary>
        /// Unity gives the asset's raw file bytes; this stub builds them by encoding text as UTF-8.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            foreach (KeyValuePair<string, Object> a in assets)
                if (a.Key == path && type.IsInstanceOfType(a.Value)) return a.Value;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Unity returns null for a path that holds no asset; this stub instead returns a blank
            // white placeholder when a sprite or texture is asked for.
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return Texture2D.Blank(4, 4, name);
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (KeyValuePair<string, Object> a in assets)
                if ((a.Key == path || a.Key.StartsWith(path + "/")) && a.Value is T) list.Add((T)a.Value);
            return list.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
        public static void UnloadUnusedAssets() { }
    }

    // http(s) through HttpClient, file:// and plain paths from disk; the download runs in the background, isDone is polled.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> task;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                // These machines reach no outside host: only this machine's addresses are fetched, any other
                // address gives an empty answer, which an image load turns into the blank placeholder.
                task = new Uri(url).IsLoopback ? client.GetByteArrayAsync(url) : Task.FromResult(new byte[0]);
            else
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                task = Task.Run(() => File.ReadAllBytes(path));
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Unity reports the fraction downloaded so far; this stub stays at 0 until the task
        /// completes and then reports 1.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error
        {
            get
            {
                if (!task.IsCompleted || !task.IsFaulted) return null;
                Exception e = task.Exception.GetBaseException();
                return e.Message;
            }
        }
        public byte[] bytes { get { return isDone && error == null ? task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        // Images are not decoded: a blank placeholder of the texture's own size.
        public Texture2D texture { get { return Texture2D.Blank(8, 8, ""); } }
        public void LoadImageIntoTexture(Texture2D tex)
        {
            Texture2D blank = Texture2D.Blank(tex.width, tex.height, "");
            tex.SetPixels(blank.GetPixels());
        }
        /// <summary>
        /// Unity aborts a download that is still running; this stub leaves the task running.
        /// </summary>
        public void Dispose() { }
    }
}

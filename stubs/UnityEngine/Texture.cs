// Stand-in of the Unity engine: textures with a real RGBA32 pixel buffer (rows bottom-up), PNG encode/decode, render textures, sprites, the web camera.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each texture's pixels in one in-memory 8-bit RGBA buffer, so written, read, encoded
    /// and render-target pixels agree. Formats, mipmaps and GPU state are only recorded.
    /// </summary>
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        Color32[] pixels;
        int w, h;

        public virtual int width { get => w; set => Resize(value, h); }
        public virtual int height { get => h; set => Resize(w, value); }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;

        internal Color32[] Pixels => pixels ??= new Color32[w * h];

        internal void Resize(int width, int height)
        {
            if (width == w && height == h) return;
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = null;
        }

        internal void Fill(Color c)
        {
            Color32 c32 = c;
            Array.Fill(Pixels, c32);
        }

        internal int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % w) + w) % w;
                y = ((y % h) + h) % h;
            }
            else
            {
                x = Mathf.Clamp(x, 0, w - 1);
                y = Mathf.Clamp(y, 0, h - 1);
            }
            return y * w + x;
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            name = "";
            Resize(width, height);
            // The format is only recorded: pixels are always held as 8-bit RGBA, so formats such
            // as Alpha8 or ARGB4444 keep full precision here.
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always 1, even for a texture created with mipmaps, where Unity counts the whole chain.
        /// </summary>
        public int mipmapCount => 1;

        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? Color.clear : (Color)Pixels[Index(x, y)];
        /// <summary>
        /// Samples the nearest pixel without blending, whereas Unity interpolates between
        /// neighbouring pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => GetPixels(0, 0, width, height);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = Pixels[(y + j) * width + x + i];
            return result;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, Pixels, Pixels.Length);
        }

        public void Apply() { }
        /// <summary>
        /// makeNoLongerReadable is ignored: the pixels stay readable after Apply, unlike in Unity.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            base.Resize(width, height);
            return true;
        }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        // Copies from the active render target (its pixels, or blank when there is none).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    Color c = rt && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height ? (Color)rt.Pixels[sy * rt.width + sx] : Color.clear;
                    SetPixel(destX + i, destY + j, c);
                }
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = Pixels[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
                }
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        // Reads a PNG or JPG; the texture takes the image's size. False (texture unchanged) when the data is not an image.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null) return false;
            base.Resize(image.Width, image.Height);
            format = TextureFormat.RGBA32;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = ((height - 1 - y) * width + x) * 4;
                    Pixels[y * width + x] = new Color32(image.Data[o], image.Data[o + 1], image.Data[o + 2], image.Data[o + 3]);
                }
            return true;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            name = "";
            Resize(width, height);
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        internal bool Created { get; private set; }

        public bool Create() => Created = true;
        public bool IsCreated() => Created;
        public void Release() => Created = false;
        public void DiscardContents() => Fill(Color.clear);
        public void MarkRestoreExpected() { }

        /// <summary>
        /// Each call makes a new texture, with no pool reused across calls as in Unity.
        /// ReleaseTemporary only clears the created flag.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) =>
            new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp) temp.Release();
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public float pixelsPerUnit { get; private set; }
        public Vector2 pivot { get; private set; }

        // In world units, around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite
        {
            name = texture ? texture.name : "",
            texture = texture,
            rect = rect,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f
        };
    }

    public struct WebCamDevice
    {
        internal WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }

        public string name { get; }
        public bool isFrontFacing { get; }
    }

    // Devices are set by the host; playing needs the device to exist; frames are blank.
    public sealed class WebCamTexture : Texture
    {
        static WebCamDevice[] deviceList = new WebCamDevice[0];

        internal static void SetDevices(params WebCamDevice[] d) => deviceList = d ?? new WebCamDevice[0];
        public static WebCamDevice[] devices => (WebCamDevice[])deviceList.Clone();

        public WebCamTexture() : this("", 640, 480) { }
        public WebCamTexture(string deviceName) : this(deviceName, 640, 480) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = "";
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            Resize(16, 16);
        }

        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        /// <summary>
        /// True on every frame while playing, whereas Unity sets it only on frames that bring a new
        /// camera image.
        /// </summary>
        public bool didUpdateThisFrame => isPlaying;

        public void Play()
        {
            if (deviceList.Length == 0 || !string.IsNullOrEmpty(deviceName) && Array.FindIndex(deviceList, d => d.name == deviceName) < 0)
            {
                Debug.LogError("Cannot start the web camera: no device " + deviceName);
                return;
            }
            Resize(requestedWidth > 0 ? requestedWidth : 640, requestedHeight > 0 ? requestedHeight : 480);
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;

        public Color[] GetPixels() => Array.ConvertAll(Pixels, c => (Color)c);
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
    }
}

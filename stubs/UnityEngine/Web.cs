// Stand-in of the Unity engine: WWW (real HTTP GET and file:// reads in the background), WWWForm and Ping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        byte[] data = new byte[0];
        string errorText;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) data = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                else
                {
                    using (var response = await http.GetAsync(url))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) errorText = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
            }
            catch (Exception e) { errorText = e.Message; }
            done = true;
        }

        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, while Unity reports fractional
        /// download progress in between.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public string error => done ? errorText : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (done && data.Length > 0) t.LoadImage(data);
                return t;
            }
        }

        /// <summary>
        /// This stub returns a new empty AssetBundle and ignores the downloaded bytes; Unity builds
        /// the bundle from the data it downloaded.
        /// </summary>
        public AssetBundle assetBundle => bundle ?? (bundle = new AssetBundle());
        public AudioClip audioClip => GetAudioClip(true);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false);

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            var clip = ClipFromWav(Path.GetFileNameWithoutExtension(Uri.TryCreate(url, UriKind.Absolute, out var u) ? u.AbsolutePath : url), bytes, stream);
            clip.pending = !done;
            return clip;
        }

        // A blank clip; its length comes from a WAV header when the data has one, else it is one second long.
        internal static AudioClip ClipFromWav(string name, byte[] d, bool stream)
        {
            int channels = 1, frequency = 44100, samples = frequency;
            if (d.Length > 44 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF")
            {
                channels = Math.Max(1, (int)BitConverter.ToInt16(d, 22));
                frequency = Math.Max(1, BitConverter.ToInt32(d, 24));
                int bytesPerSample = Math.Max(1, BitConverter.ToInt16(d, 34) / 8);
                for (int i = 12; i + 8 <= d.Length; i += 8 + Math.Max(0, BitConverter.ToInt32(d, i + 4)))
                    if (Encoding.ASCII.GetString(d, i, 4) == "data") { samples = BitConverter.ToInt32(d, i + 4) / (channels * bytesPerSample); break; }
            }
            return AudioClip.Create(name, Math.Max(1, samples), channels, frequency, stream);
        }

        /// <summary>
        /// Dispose does nothing in this stub; in Unity it aborts a download still running and frees
        /// its resources.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----FormBoundary" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = "file.dat", string mimeType = "application/octet-stream")
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName, mimeType));
        }

        public Hashtable headers => new Hashtable
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                void Write(string s) { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
                if (!multipart)
                {
                    for (int i = 0; i < fields.Count; i++)
                        Write((i > 0 ? "&" : "") + Uri.EscapeDataString(fields[i].name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(fields[i].value)));
                    return body.ToArray();
                }
                foreach (var f in fields)
                {
                    Write("--" + boundary + "\r\n");
                    if (f.fileName == null) Write($"Content-Type: text/plain; charset=utf-8\r\nContent-Disposition: form-data; name=\"{f.name}\"\r\n\r\n");
                    else Write($"Content-Type: {f.mimeType}\r\nContent-Disposition: form-data; name=\"{f.name}\"; filename=\"{f.fileName}\"\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    Write("\r\n");
                }
                Write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }

    public sealed class Ping
    {
        volatile bool done;
        int ms = -1;

        // Completes from a real connection attempt to port 80 of the address; time is -1 when it fails.
        public Ping(string address)
        {
            ip = address;
            Task.Run(async () =>
            {
                var clock = Stopwatch.StartNew();
                try
                {
                    using (var client = new TcpClient())
                    {
                        // Unity's Ping sends an ICMP echo, while this stub times a TCP connect to
                        // port 80, so a host that answers pings but refuses that port gives -1
                        // here.
                        var connect = client.ConnectAsync(address, 80);
                        if (await Task.WhenAny(connect, Task.Delay(2000)) == connect)
                        {
                            await connect;
                            ms = (int)clock.ElapsedMilliseconds;
                        }
                    }
                }
                catch (Exception) { ms = -1; }
                done = true;
            });
        }

        public string ip { get; }
        public bool isDone => done;
        public int time => done ? ms : -1;
    }
}

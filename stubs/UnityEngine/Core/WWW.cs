// Stand-in for Unity's WWW, WWWForm, Ping and AssetBundle: real HTTP through HttpClient; Ping sends nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string name, string value)> fields = new List<(string, string)>();
        readonly List<(string name, byte[] data, string fileName, string mime)> files = new List<(string, byte[], string, string)>();
        const string Boundary = "----UnityFormBoundary7b2f";

        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => fields.Add((fieldName, i.ToString()));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + Boundary + "\"" }
        };

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(f.value))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                    W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.value + "\r\n");
                foreach (var f in files)
                {
                    W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool done;
        // Requests still on the wire: while any is, the host's RunUntil keeps game time to real time.
        internal static int inFlight;
        byte[] body = new byte[0];
        long received;

        public string url { get; }
        public bool isDone => done;
        public string error { get; private set; }
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        /// <summary>
        /// This stays 0 until the whole body has arrived, because received is set once after
        /// reading, whereas Unity's count grows during the download.
        /// </summary>
        public int bytesDownloaded => (int)received;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Every read gives a fresh blank 8x8 texture whatever was downloaded, whereas Unity
        /// decodes the response body into the texture.
        /// </summary>
        public Texture2D texture => new Texture2D(8, 8);
        public AssetBundle assetBundle => new AssetBundle();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref inFlight);
            Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            req.Content ??= new ByteArrayContent(new byte[0]);
                            req.Content.Headers.Remove("Content-Type");
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null && req.Content.Headers.ContentType == null)
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using var resp = await client.SendAsync(req);
                body = await resp.Content.ReadAsByteArrayAsync();
                received = body.Length;
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
            finally { done = true; System.Threading.Interlocked.Decrement(ref inFlight); }
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public sealed class AssetBundle : Object
    {
        public Object mainAsset => null;
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class Ping
    {
        public Ping(string address) { ip = address; }
        public string ip { get; }
        /// <summary>
        /// This is done at once with time 0, whereas Unity's Ping finishes only after a real round
        /// trip.
        /// </summary>
        public bool isDone => true;
        public int time => 0;
        public void DestroyPing() { }
    }
}

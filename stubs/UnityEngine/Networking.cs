// Stand-in for Unity: WWW and UnityEngine.Networking (UnityWebRequest), answered from local files, not the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    // http(s)://<host>/<path> is the file <web dir>/<host>/<path> (BLOCKS_WEB_DIR, default <base>/web); else 404
    internal static class WebFiles
    {
        internal static string Dir
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("BLOCKS_WEB_DIR");
                return string.IsNullOrEmpty(d) ? Path.Combine(AppContext.BaseDirectory, "web") : d;
            }
        }

        // status 0 = network error (not an http url)
        internal static (long status, byte[] data, string error) Fetch(string url)
        {
            if (!Uri.TryCreate(url ?? "", UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return (0, new byte[0], "Cannot resolve destination host");
            var rel = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            var file = Path.Combine(Dir, uri.Host, rel.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(file)) file = Path.Combine(file, "index.html");
            if (!File.Exists(file) && uri.Query.Length > 0) file += uri.Query;   // a file may carry its query in its name
            if (rel.Contains("..") || !File.Exists(file)) return (404, Encoding.UTF8.GetBytes("Not Found"), "404 Not Found");
            return (200, File.ReadAllBytes(file), null);
        }

        internal static Texture2D ToTexture(byte[] data, string url)
        {
            var t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url ?? "") };
            t.LoadImage(data);
            return t;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] data;
        Texture2D tex;
        public WWW(string url)
        {
            this.url = url;
            var (status, bytes, err) = WebFiles.Fetch(url);
            data = bytes;
            error = err;
            responseHeaders = new Dictionary<string, string> { ["STATUS"] = status == 0 ? "" : $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}" };
        }
        public string url { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string error { get; }
        public Dictionary<string, string> responseHeaders { get; }
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public Texture2D texture => tex ?? (tex = WebFiles.ToTexture(data, url));
        public Texture2D textureNonReadable => texture;
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        internal string url;
        public bool isDone => bytes != null;
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        internal virtual void Receive(byte[] data, string url) { bytes = data; this.url = url; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        // Size from the PNG header
        public Texture2D texture => bytes == null ? null : tex ?? (tex = WebFiles.ToTexture(bytes, url));
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isNetworkError { get; private set; }
        public float downloadProgress => isDone ? 1f : 0f;
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        // Answers at once from the web files
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var (status, data, err) = WebFiles.Fetch(url);
            responseCode = status;
            isNetworkError = status == 0;
            error = status == 0 ? err : status >= 400 ? $"HTTP/1.1 {status} Not Found" : null;
            downloadHandler?.Receive(data, url);
            isDone = true;
            op.Finish();
            return op;
        }
        public void Abort() { }
        public void Dispose() { }
    }
}

// Stand-in for Unity: WWW and UnityEngine.Networking (UnityWebRequest), answered from local files, not the network.
using System;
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
            var (_, bytes, err) = WebFiles.Fetch(url);
            data = bytes;
            error = err;
        }
        public string url { get; }
        /// <summary>
        /// The file is read in the constructor, so the request is always done at once, whereas
        /// Unity's WWW finishes over later frames.
        /// </summary>
        public bool isDone => true;
        public string error { get; }
        public string text => Encoding.UTF8.GetString(data);
        public Texture2D texture => tex ?? (tex = WebFiles.ToTexture(data, url));
        public Texture2D textureNonReadable => texture;
        public override bool keepWaiting => !isDone;
        public void Dispose() { }   // nothing native to free here
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;
        internal string url;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        internal virtual void Receive(byte[] data, string url) { bytes = data; this.url = url; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public DownloadHandlerTexture() { }
        // Size from the PNG header
        public Texture2D texture => bytes == null ? null : tex ?? (tex = WebFiles.ToTexture(bytes, url));
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isNetworkError { get; private set; }

        // Answers at once from the web files
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();
        /// <summary>
        /// Fetch only ever gives status 0, 200 or 404 here, whereas Unity reports whatever code the
        /// server answers with.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var (status, data, _) = WebFiles.Fetch(url);
            responseCode = status;
            isNetworkError = status == 0;
            downloadHandler?.Receive(data, url);
            op.Finish();
            return op;
        }

        // Releases the download handler with the request, as Unity does by default
        public void Dispose() => downloadHandler = null;
    }
}

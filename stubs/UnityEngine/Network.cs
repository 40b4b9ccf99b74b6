// Stand-in for the Unity engine: WWW (real HTTP), WWWForm, Caching and AssetBundle.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields_.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : CustomYieldInstruction
    {
        /// <summary>Host name to base address (e.g. "http://127.0.0.1:5123/"); a mapped URL keeps its path and query.</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly HttpClient client_ = new HttpClient();

        sealed class Reply { internal byte[] bytes = Array.Empty<byte>(); internal string error; }
        readonly Task<Reply> task_;
        readonly bool bundle_;
        readonly int frame_ = Time.frameCount;
        AssetBundle assetBundle_;

        public WWW(string url) : this(url, Task.Run(() => Send(url, null)), false) { }
        public WWW(string url, WWWForm form) : this(url, Task.Run(() => Send(url, new FormUrlEncodedContent(form.fields_))), false) { }
        WWW(string url, Task<Reply> task, bool bundle) { this.url = url; task_ = task; bundle_ = bundle; }

        public string url { get; private set; }
        // The game sees every request answered on the frame after it was made, so that a run repeats.
        public bool isDone { get { return Time.frameCount > frame_ && task_.Wait(TimeSpan.FromSeconds(30)); } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        Reply Result { get { return isDone ? task_.Result : new Reply(); } }
        public string error { get { return Result.error; } }
        public byte[] bytes { get { return Result.bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (assetBundle_ == null && bundle_ && isDone && error == null) assetBundle_ = new AssetBundle { name = url };
                return assetBundle_;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            if (Caching.IsVersionCached(url, version)) return new WWW(url, Task.FromResult(new Reply()), true);
            return new WWW(url, Task.Run(async () =>
            {
                Reply r = await Send(url, null);
                if (r.error == null) lock (Caching.cached_) Caching.cached_.Add((url, version));
                return r;
            }), true);
        }

        static async Task<Reply> Send(string url, HttpContent content)
        {
            try
            {
                var uri = new Uri(url);
                if (HostMap.TryGetValue(uri.Host, out string target)) uri = new Uri(target.TrimEnd('/') + uri.PathAndQuery);
                else if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return new Reply { error = "Cannot resolve destination host" };
                using (HttpResponseMessage r = content == null ? await client_.GetAsync(uri) : await client_.PostAsync(uri, content))
                {
                    var reply = new Reply { bytes = await r.Content.ReadAsByteArrayAsync() };
                    if (!r.IsSuccessStatusCode) reply.error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    return reply;
                }
            }
            catch (HttpRequestException e)
            {
                return new Reply { error = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host" };
            }
            catch (Exception e) { return new Reply { error = e.Message }; }
        }
    }

    public static class Caching
    {
        /// <summary>
        /// The cache lives only in memory, so unlike Unity's disk cache nothing stays cached
        /// between runs.
        /// </summary>
        internal static readonly HashSet<(string, int)> cached_ = new HashSet<(string, int)>();
        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { lock (cached_) return cached_.Contains((url, version)); }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Every lookup gives null in this stub, whereas Unity returns the named asset of that type
        /// from the bundle.
        /// </summary>
        public Object LoadAsset(string name, Type type) { return null; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
        /// <summary>
        /// This does nothing here, while Unity frees the bundle's data and, when the argument is
        /// true, also the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; Finish(); }
        public Object asset { get; private set; }
    }
}

// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm with real HTTP through
// System.Net.Http, and AssetBundle. A bundle here is plain text, one asset name a line; loading an
// asset by name gives the asset the host registered under that name (EngineHost.RegisterBundleAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
        }
    }

    public sealed class WWW : IDisposable
    {
        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        AssetBundle m_Bundle;

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public bool isDone { get { return m_Task.IsCompleted; } }
        /// <summary>
        /// Progress is fixed at 0.5 until the request ends, unlike Unity, which reports the actual
        /// download progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.5f; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }
        public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = isDone && error == null ? new AssetBundle(text) { name = url } : null); } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var all = new List<KeyValuePair<string, string>>();
            if (postData != null) all.Add(new KeyValuePair<string, string>("Content-Type", "application/x-www-form-urlencoded"));
            if (headers != null) all.AddRange(headers);
            m_Task = Send(Message(postData == null ? "GET" : "POST", url, postData, all));
        }

        // The request both WWW and the UniWeb stand-in send: content headers go on the body.
        internal static readonly HttpClient Client = new HttpClient();
        internal static HttpRequestMessage Message(string method, string url, byte[] body, IEnumerable<KeyValuePair<string, string>> headers)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            request.Headers.ConnectionClose = true;   // a connection a request: none left pooled to a server that is gone
            if (body != null) request.Content = new ByteArrayContent(body);
            foreach (var h in headers)
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                {
                    if (request.Content == null) request.Content = new ByteArrayContent(new byte[0]);
                    request.Content.Headers.Remove(h.Key);
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            return request;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var headers = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase } };
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    responseHeaders = headers;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        readonly HashSet<string> m_Names;
        internal AssetBundle(string listing)
        {
            m_Names = new HashSet<string>(new StringReader(listing).ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }
        public bool Contains(string name) { return m_Names.Contains(name); }
        public Object LoadAsset(string name, Type type)
        {
            return m_Destroyed || !m_Names.Contains(name) || !EngineHost.s_BundleAssets.TryGetValue(name, out Object o) || !type.IsInstanceOfType(o) ? null : o;
        }
        /// <summary>
        /// The request is filled at once by the synchronous LoadAsset, where Unity loads the asset
        /// in the background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
        /// <summary>
        /// The argument is ignored, and the bundle only stops giving assets; Unity, given true,
        /// also destroys the objects already loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

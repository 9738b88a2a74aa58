// Stand-in for Unity's WWW and WWWForm: real HTTP requests through HttpClient (and file:// reads), finished between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }

    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> pending = new List<WWW>();
        readonly Task task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        public readonly string url;

        public WWW(string url) : this(url, (byte[]) null) { }

        public WWW(string url, WWWForm form) : this(url, form?.data) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            task = Fetch(url, postData);
            lock (pending) pending.Add(this);
        }

        async Task Fetch(string address, byte[] postData)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    m_Bytes = File.ReadAllBytes(new Uri(address).LocalPath);
                    return;
                }
                HttpResponseMessage response = postData == null
                    ? await client.GetAsync(address).ConfigureAwait(false)
                    : await client.PostAsync(address, new ByteArrayContent(postData)).ConfigureAwait(false);
                m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) m_Error = (int) response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = e.InnerException?.Message ?? e.Message;
            }
        }

        /// Waits for every request started so far, so a request is done by the frame after it began.
        internal static void FinishPending()
        {
            List<WWW> list;
            lock (pending) { list = pending.ToList(); pending.Clear(); }
            foreach (WWW w in list)
                try { w.task.Wait(TimeSpan.FromSeconds(35)); } catch (Exception) { }
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Stays 0 until the request completes and then jumps to 1, whereas Unity reports fractions
        /// in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get { Texture2D t = new Texture2D(); t.LoadImage(bytes); t.name = url; return t; }
        }

        public AssetBundle assetBundle { get { return isDone && m_Error == null ? new AssetBundle { name = url } : null; } }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }

        /// <summary>
        /// The version is ignored and nothing is cached: each call starts a fresh request, unlike
        /// Unity, which keeps a versioned cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset;
        /// <summary>
        /// Returns null for every name in this stub, whereas Unity gives back the named asset from
        /// the bundle.
        /// </summary>
        public Object Load(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

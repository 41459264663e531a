// Stand-in for UnityEngine.WWW: real HTTP (GET, or POST with a body), done at construction so that
// the request is over before simulated time moves on and runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly string requestUrl;
        byte[] body = new byte[0];
        string failure;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            Fetch(postData, headers);
        }

        WWW(string url, int version)
        {
            requestUrl = url;
            string cached = Path.Combine(Caching.Folder, Hash(url) + "_" + version);
            if (File.Exists(cached))
            {
                body = File.ReadAllBytes(cached);
                return;
            }
            Fetch(null, null);
            if (failure != null) return;
            Directory.CreateDirectory(Caching.Folder);
            File.WriteAllBytes(cached, body);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, version);
        }

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(requestUrl);
                if (uri.IsFile)
                {
                    body = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = client.Send(request))
                {
                    using (Stream s = response.Content.ReadAsStream())
                    {
                        MemoryStream ms = new MemoryStream();
                        s.CopyTo(ms);
                        body = ms.ToArray();
                    }
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                failure = inner.Message;
                body = new byte[0];
            }
        }

        static string Hash(string s)
        {
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "");
        }

        /// <summary>
        /// Unity's WWW works in the background and isDone starts false; here it is always true, so
        /// code that yields until it is done never waits.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get { return failure; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }
        /// <summary>
        /// Only stored: nothing here reads it, unlike Unity, where it sets the priority of asset
        /// bundle decompression.
        /// </summary>
        public ThreadPriority threadPriority { get; set; }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && failure == null) bundle = AssetBundle.FromBytes(body);
                return bundle;
            }
        }

        /// <summary>
        /// Empty: Unity's Dispose stops an unfinished download and frees its data; here the request
        /// has already ended and nothing is released.
        /// </summary>
        public void Dispose()
        {
        }

    }
}

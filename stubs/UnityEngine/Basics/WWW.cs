// Engine stand-in: UnityEngine.WWW. File paths and file:// URLs are read from disk, http(s) is
// fetched on a background thread; a coroutine yielding it waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient();

        volatile bool done;
        Texture2D loadedTexture;

        readonly string url;
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

        public override bool keepWaiting { get { return !done; } }

        public Texture2D texture
        {
            get
            {
                if (loadedTexture == null && bytes != null)
                {
                    loadedTexture = new Texture2D(2, 2);
                    loadedTexture.LoadImage(bytes);
                }
                return loadedTexture;
            }
        }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Task.Run(() => Load(form));
        }

        void Load(WWWForm form)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (var response = form == null ? Client.GetAsync(url).Result : Client.PostAsync(url, new FormUrlEncodedContent(form.Fields)).Result)
                    {
                        bytes = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    bytes = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                error = (e is AggregateException ? e.InnerException : e).Message;
            }
            done = true;
        }
    }
}

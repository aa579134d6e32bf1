// Stand-in for UnityEngine.WWW and WWWForm: a real asynchronous HTTP GET, or a form POST.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task request;
        readonly int frame = Host.frame;

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        /// <summary>As in Unity, a request is seen done no sooner than the frame after it was made.</summary>
        public bool isDone => request.IsCompleted && Host.frame > frame;

        public WWW(string url) { request = Send(() => http.GetAsync(url)); }

        public WWW(string url, WWWForm form) { request = Send(() => http.PostAsync(url, new FormUrlEncodedContent(form.fields))); }

        async Task Send(Func<Task<HttpResponseMessage>> send)
        {
            try
            {
                using var response = await send();
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where disposing a WWW that is still
        /// downloading aborts it.
        /// </summary>
        public void Dispose() { }
    }
}

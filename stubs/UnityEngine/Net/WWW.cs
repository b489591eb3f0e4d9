// Stands in for Unity's WWW and WWWForm: real HTTP through HttpClient, finished inside the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    /// <summary>A GET, or a form-encoded POST when given a form. The request runs to its end in the
    /// constructor, so it is done before a coroutine that yields it resumes. error is null on a 2xx
    /// answer, else the failure or the status ("404 Not Found"); text and bytes hold the body.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        // Requests to this machine never go through a proxy.
        static readonly HttpClient local = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        readonly string address;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            address = url;
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                HttpClient http = request.RequestUri.IsLoopback ? local : client;
                using (HttpResponseMessage response = http.Send(request))
                {
                    using (Stream s = response.Content.ReadAsStream())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        body = ms.ToArray();
                    }
                    int code = (int)response.StatusCode;
                    if (code < 200 || code > 299) failure = code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
            }
        }

        public string url
        {
            get { return address; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error
        {
            get { return failure; }
        }

        public byte[] bytes
        {
            get { return (byte[])body.Clone(); }
        }

        /// <summary>The body read as UTF-8.</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(body); }
        }

        public void Dispose()
        {
        }
    }
}

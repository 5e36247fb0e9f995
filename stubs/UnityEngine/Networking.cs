// Stands in for the Unity engine: UnityWebRequest (UnityEngine.Networking) and WWWForm, doing real HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Fields posted as application/x-www-form-urlencoded.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }

        public override bool isDone => webRequest.isDone;
    }

    /// <summary>
    /// Sending runs the request on a background task; the state flags are set from there, so a
    /// caller may poll them.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly HttpRequestMessage request;
        private volatile bool done;
        private volatile bool networkError;
        private volatile bool httpError;

        private UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            request = new HttpRequestMessage(method, url) { Content = content };
            request.Headers.ConnectionClose = true;
        }

        public bool isDone => done;
        public bool isNetworkError => networkError;
        public bool isHttpError => httpError;
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri, null);

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formData.fields));

        public void SetRequestHeader(string name, string value) => request.Headers.Add(name, value);

        public AsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending the same request twice throws in Unity, while here the second send fails
            // inside the task and only sets the network error flag.
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.SendAsync(request);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    httpError = responseCode >= 400;
                }
                catch (Exception)
                {
                    // No connection, an unknown host or a malformed address: no response at all.
                    networkError = true;
                }
                done = true;
            });
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose() => request.Dispose();
    }
}

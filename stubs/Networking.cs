// Stands in for the Unity engine's web requests: a real HTTP GET through HttpClient, polled by the
// game through isDone.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        HttpClient client;
        Task<byte[]> request;

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public ulong downloadedBytes
        {
            get { return (ulong)downloadHandler.data.Length; }
        }

        public bool isDone
        {
            get
            {
                if (request == null || !request.IsCompleted)
                {
                    return false;
                }
                downloadHandler.data = request.IsCompletedSuccessfully ? request.Result : new byte[0];
                return true;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>
        /// Returns void here, unlike Unity, whose SendWebRequest returns an async operation that
        /// can be yielded on. Callers of this stub can only poll isDone.
        /// </summary>
        public void SendWebRequest()
        {
            client = new HttpClient();
            request = client.GetByteArrayAsync(url);
        }

        public void Dispose()
        {
            client?.Dispose();
        }
    }
}

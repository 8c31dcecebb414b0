// Stand-in for the BestHTTP library (no registry serves it): what APIRequest and ImageLoader use. The
// request really goes out through System.Net.Http; its callback comes on the main thread on a later
// frame, and a connection failure comes as a failed response.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient();
        internal static int inFlight;
        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public HTTPRequest Send()
        {
            Interlocked.Increment(ref inFlight);
            Task.Run(async () =>
            {
                HTTPResponse response;
                try
                {
                    using (HttpResponseMessage message = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri)))
                    {
                        response = new HTTPResponse(message.IsSuccessStatusCode, await message.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("HTTP " + uri + ": " + e.Message);
                    response = new HTTPResponse(false, new byte[0]);
                }
                Player.Post(() =>
                {
                    Interlocked.Decrement(ref inFlight);
                    callback(this, response);
                });
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(bool isSuccess, byte[] data)
        {
            IsSuccess = isSuccess;
            Data = data;
        }

        public bool IsSuccess { get; }

        public byte[] Data { get; }

        public string DataAsText => Encoding.UTF8.GetString(Data);
    }
}

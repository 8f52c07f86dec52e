// Stands in for BestHTTP's HTTPRequest / HTTPResponse / HTTPRequestStates: the request is sent with HttpClient
// (form fields as an url-encoded POST body), its url rewritten by Engine.Redirect, and the callback runs on the main loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly OnRequestFinishedDelegate callback;

        readonly Uri uri;
        readonly HTTPMethods methodType;
        HTTPResponse response;

        public bool DisableCache { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.methodType = methodType;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Task.Run(Run);
            return this;
        }

        async Task Run()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(methodType.ToString().ToUpperInvariant()), Engine.Redirect(uri.OriginalString));
                if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
                using (HttpResponseMessage r = await client.SendAsync(message))
                {
                    response = new HTTPResponse((int)r.StatusCode, r.ReasonPhrase, await r.Content.ReadAsStringAsync());
                }
                State = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                Exception = e;
                // A timeout also ends in Error here, because HttpClient throws, whereas BestHTTP
                // reports TimedOut or ConnectionTimedOut.
                State = HTTPRequestStates.Error;
            }
            Engine.Post(() => { if (callback != null) callback(this, response); });
        }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public string DataAsText { get; private set; }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }

        internal HTTPResponse(int statusCode, string message, string dataAsText)
        {
            StatusCode = statusCode;
            Message = message;
            DataAsText = dataAsText;
        }
    }
}

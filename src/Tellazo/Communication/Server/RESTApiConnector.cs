/*
 * GetConnector creates one shared instance on first use. SendRequest builds a BestHTTP POST,
 * copies each form pair into a field and sends it. BestHTTP later runs the completion lambda,
 * which parses the body or logs the failure before it calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BestHTTP;

namespace Tellazo.Communication.Server
{
    /// <summary>
    /// Posts a form to the REST server and hands the JSON answer, parsed into T, to the callback.
    /// The callback runs once, after SendRequest has returned, with null on any failure.
    /// </summary>
    public class RESTApiConnector
    {
        private static RESTApiConnector _connector;
        public static RESTApiConnector GetConnector
        {
            get
            {
                if (_connector == null)
                {
                    _connector = new RESTApiConnector();
                }
                return _connector;
            }
        }

        public void SendRequest<T>(string url, Dictionary<string, string> form, Action<T> callback)
        {
            HTTPRequest www = new HTTPRequest(new Uri(url), HTTPMethods.Post, (request, response) =>
            {
                // This stays default(T) when the status fails or parsing throws: null for a class,
                // zero values for a struct.
                T result = default(T);
                // Only a finished request with a success status is parsed. An aborted or timed-out
                // request, or a 500 status, takes the else branch.
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    try
                    {
                        result = JsonUtility.FromJson<T>(response.DataAsText);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("REST API: bad answer from " + url + ": " + e.Message);
                    }
                }
                else
                {
                    // The response can be null here, so StatusCode is read only behind the null
                    // check.
                    Debug.Log("REST API: request to " + url + " failed: " + request.State + (response != null ? " " + response.StatusCode : ""));
                }
                callback(result);
            });
            www.DisableCache = true;
            // The form must not be null. An empty dictionary posts no fields.
            foreach (KeyValuePair<string, string> pair in form)
            {
                www.AddField(pair.Key, pair.Value);
            }
            www.Send();
        }
    }
}

/*
 * Sends a form-encoded POST to a fixed REST endpoint and hands back the parsed JSON reply as a
 * promise. PostRequest wraps MakePostCall in a promise. MakePostCall attaches the stored user
 * credentials and the caller's fields, then turns the request's final state into a resolve or a
 * reject. A marker attribute whose constructor discards its argument is also declared.
 */
using System.Collections;
using BestHTTP;
using SimpleJSON;
using UnityEngine;
using RSG;
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) {}
}

public class BaseRESTAPIClass
{
    private static Action<System.Exception> fail;

    public BaseRESTAPIClass()
    {
    }

    public IPromise<JSONNode> PostRequest(Hashtable data)
    {

        // The Catch logs the failure and then rethrows it, so callers still receive the rejection
        // instead of a recovered promise.
        return new Promise<JSONNode>((resolve, reject) => {
            MakePostCall(resolve, reject, data);
        }).Catch((System.Exception exception) => {
            Debug.Log("RESTAPI ERROR: Request to server Failed: " + exception);
            throw exception;
        });
    }

    public void MakePostCall(Action<JSONNode> resolve, Action<System.Exception> reject, Hashtable data)
    {
        HTTPRequest www = new HTTPRequest(new Uri("https://api.game-backend.example/API/V1/PHP/rest.php?"), HTTPMethods.Post, (request, response) =>
        {
            // Only these five states are handled; for any other state neither resolve nor reject
            // is called.
            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    // A finished request can still carry an error status, so non-success responses
                    // are rejected with their status code, message and body.
                    if (response.IsSuccess)
                    {
                        JSONNode result = JSON.Parse(response.DataAsText);
                        resolve(result);
                    }
                    else
                    {
                        reject(new System.Exception("HTTPRequestStates.Error -- " + string.Format("REST API: Server Error!. Status Code: {0}-{1} Message: {2}", response.StatusCode, response.Message, response.DataAsText)));
                    }
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    // Includes the request's exception message and stack trace when one exists.
                    reject(new System.Exception("HTTPRequestStates.Error -- " + ((request.Exception != null) ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception")));
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    reject(new System.Exception("HTTPRequestStates.Aborted"));
                    break;

                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    reject(new System.Exception("HTTPRequestStates.ConnectionTimedOut"));
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    reject(new System.Exception("HTTPRequestStates.TimedOut"));
                    break;
            }
        });

        // With caching disabled, each post reaches the server.
        www.DisableCache = true;
        www.AddField("applicationKey", "applicationKey");
        // Every call sends these credentials; an unset userId is read as 0.
        www.AddField("userId", PlayerPrefs.GetInt("userId").ToString());
        www.AddField("accessToken", PlayerPrefs.GetString("accessToken"));

        foreach (DictionaryEntry pair in data)
        {
            // Both key and value are converted with ToString, so a null value throws before Send.
            www.AddField(pair.Key.ToString(), pair.Value.ToString());
        }

        www.Send();
        
    }

}

// Stands in for the Firebase Unity SDK (Firebase app + Firebase.Messaging): dependencies are always available; a
// subscriber to TokenReceived gets a token "fcm-token-<random>" on the main loop; the host's push command hands a
// message in through FirebaseMessaging.Deliver, raised as MessageReceived on the main loop; Engine.Reset (a new
// process) drops the message handlers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

        public static Task<DependencyStatus> FixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
        public IDictionary<string, string> Data { get; internal set; }
        public bool NotificationOpened { get; internal set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        static readonly string token = "fcm-token-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        // A new run (Engine.Reset) is a new app process: the handlers of the previous one are gone.
        static FirebaseMessaging() { Engine.Resetting += () => MessageReceived = null; }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { Engine.Post(() => value(null, new TokenReceivedEventArgs(token))); }
            remove { }
        }

        /// <summary>Host/test entry: a push message with these data arrives (opened: the user tapped the notification).</summary>
        public static void Deliver(IDictionary<string, string> data, bool opened = true)
        {
            var message = new FirebaseMessage { From = "/topics/host", Data = new Dictionary<string, string>(data), NotificationOpened = opened };
            Engine.Post(() => { if (MessageReceived != null) MessageReceived(null, new MessageReceivedEventArgs(message)); });
        }
    }
}

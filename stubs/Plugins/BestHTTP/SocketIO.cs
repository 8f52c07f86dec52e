// Stands in for BestHTTP's Socket.IO client (SocketManager, Socket, Packet, SocketOptions), handed on to the NuGet
// package SocketIOClient: one SocketIOClient.SocketIO per namespace, url rewritten by Engine.Redirect, the path
// ("/socket.io/") kept. Event arguments arrive decoded to Dictionary<string,object>, List<object>, double, string,
// bool and null, and every callback runs on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using SocketIOClient.Common;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public class SocketOptions
    {
        public TransportTypes ConnectWith { get; set; }
    }

    public class Packet
    {
        /// <summary>
        /// This Packet carries no data, unlike BestHTTP's, which holds the event name and payload,
        /// so callbacks get the values only through args.
        /// </summary>
        internal Packet() { }
    }

    public class SocketManager
    {
        readonly Dictionary<string, Socket> sockets = new Dictionary<string, Socket>();
        internal readonly Uri BaseUri;
        internal readonly string Path;
        internal readonly SocketOptions Options;

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri target = new Uri(Engine.Redirect(uri.OriginalString));
            BaseUri = new Uri(target.GetLeftPart(UriPartial.Authority));
            Path = target.AbsolutePath;
            Options = options ?? new SocketOptions();
        }

        public Socket Socket { get { return GetSocket("/"); } }

        public Socket GetSocket(string nsp)
        {
            if (!sockets.TryGetValue(nsp, out Socket socket))
            {
                socket = new Socket(this, nsp);
                sockets[nsp] = socket;
            }
            return socket;
        }
    }

    public class Socket
    {
        readonly Dictionary<string, List<SocketIOCallback>> callbacks = new Dictionary<string, List<SocketIOCallback>>();
        readonly SocketIOClient.SocketIO client;
        Task sending;
        bool isOpen, closed;

        internal Socket(SocketManager manager, string nsp)
        {
            client = new SocketIOClient.SocketIO(new Uri(manager.BaseUri, nsp), new SocketIOClient.SocketIOOptions
            {
                Path = manager.Path,
                EIO = EngineIO.V4,
                ReconnectionAttempts = int.MaxValue, // BestHTTP's manager reconnects until the socket is closed
                Transport = manager.Options.ConnectWith == TransportTypes.WebSocket ? TransportProtocol.WebSocket : TransportProtocol.Polling
            }, services => { });
            // A reconnection under way when the game closed the socket still ends in a connection: it is closed at once.
            client.OnConnected += (s, e) => { if (closed) client.DisconnectAsync(); else Engine.Post(() => { isOpen = true; Fire("connect", new Packet()); }); };
            client.OnDisconnected += (s, reason) => Engine.Post(() => { if (isOpen) { isOpen = false; Fire("disconnect", new Packet(), reason); } });
            client.OnAny((name, ctx) =>
            {
                object[] args;
                using (JsonDocument doc = JsonDocument.Parse(ctx.RawText))
                {
                    args = doc.RootElement.EnumerateArray().Skip(1).Select(Decode).ToArray();
                }
                Engine.Post(() => Fire(name, new Packet(), args));
                return Task.CompletedTask;
            });
            sending = Task.Run(() => client.ConnectAsync());
        }

        public Socket On(string eventName, SocketIOCallback callback)
        {
            if (!callbacks.TryGetValue(eventName, out List<SocketIOCallback> list)) callbacks[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
            return this;
        }

        public Socket Emit(string eventName, params object[] args)
        {
            object[] data = args ?? new object[0];
            sending = sending.ContinueWith(_ => client.EmitAsync(eventName, data)).Unwrap();
            return this;
        }

        public void Disconnect()
        {
            if (isOpen)
            {
                isOpen = false;
                Fire("disconnect", new Packet());
            }
            callbacks.Clear();
            closed = true;
            sending = sending.ContinueWith(_ => client.DisconnectAsync()).Unwrap();
        }

        void Fire(string eventName, Packet packet, params object[] args)
        {
            if (!callbacks.TryGetValue(eventName, out List<SocketIOCallback> list)) return;
            foreach (SocketIOCallback callback in list.ToArray()) callback(this, packet, args ?? new object[0]);
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Decode(p.Value);
                    return d;
                case JsonValueKind.Array: return e.EnumerateArray().Select(Decode).ToList();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

/*
 * Server message that exposes its MessageTypes kind and fills itself from parsed data.
 */
using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }

        void Parse(object data);
    }
}

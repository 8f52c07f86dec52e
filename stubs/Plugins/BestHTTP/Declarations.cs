// Stands in for the BestHTTP types that the declarations shipped in src/BestHTTP only name (SignalR, Server-Sent Events,
// WebSocket, connection internals): empty declarations, no behaviour.
namespace BestHTTP
{
    internal class ConnectionBase { }
}

namespace BestHTTP.Timings
{
    internal class TimingEvent { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public class Message { }
}

namespace BestHTTP.SignalR
{
    public class Connection { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }
    public class MethodCallMessage { }
    public class ResultMessage { }
    public class FailureMessage { }
    public class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates { Initial, Connecting, Reconnecting, Starting, Started, Closing, Closed }
    public abstract class TransportBase { }
}

namespace BestHTTP.WebSocket
{
    public class WebSocket { }
    public class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame { }
    public class WebSocketFrameReader { }
}

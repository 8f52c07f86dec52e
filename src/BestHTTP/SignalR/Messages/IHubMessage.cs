/*
 * Hub message contract exposing a ulong InvocationId.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }
}

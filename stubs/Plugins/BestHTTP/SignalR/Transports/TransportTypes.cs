// Stand-in for the BestHTTP plug-in's SignalR transports namespace. The stand-in connection is in-process and
// uses none of them; the kinds are named for the files that import the namespace.
namespace BestHTTP.SignalR.Transports
{
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}

// Stand-in for the BestHTTP plug-in's SignalR client: the states of a connection.
namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
}

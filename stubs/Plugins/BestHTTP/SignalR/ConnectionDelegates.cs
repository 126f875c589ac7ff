// Stand-in for the BestHTTP plug-in's SignalR client: the delegates of the connection's events.
namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);
}

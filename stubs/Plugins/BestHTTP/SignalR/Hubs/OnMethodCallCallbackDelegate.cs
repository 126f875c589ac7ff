// Stand-in for the BestHTTP plug-in's SignalR client: the callback of a server-to-client hub method.
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
}

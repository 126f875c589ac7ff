// Stand-in for the BestHTTP plug-in's SignalR client: a server-to-client call of a hub method.
namespace BestHTTP.SignalR.Messages
{
    public sealed class MethodCallMessage
    {
        public MethodCallMessage(string method, object[] arguments)
        {
            Method = method;
            Arguments = arguments;
        }

        public string Method { get; private set; }

        public object[] Arguments { get; private set; }
    }
}

// Stand-in for the BestHTTP plug-in's SignalR client: a server-to-client call of a hub method.
namespace BestHTTP.SignalR.Messages
{
    public sealed class MethodCallMessage
    {
        public MethodCallMessage(string hub, string method, object[] arguments)
        {
            Hub = hub;
            Method = method;
            Arguments = arguments;
        }

        /// <summary>The name of the hub the call is for.</summary>
        public string Hub { get; private set; }

        public string Method { get; private set; }

        public object[] Arguments { get; private set; }
    }
}

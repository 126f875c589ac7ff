// Stand-in for the game's SignalR server (not part of the plug-in): one per Connection (connection.Server).
// It records every hub call the client makes while connected and sends messages to the client's hubs; it
// answers nothing by itself, so a test or a run plays the server through it.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public sealed class GameServerStandIn
    {
        /// <summary>One call of a server method by a client hub.</summary>
        public sealed class HubCall
        {
            public HubCall(string hub, string method, object[] arguments)
            {
                Hub = hub;
                Method = method;
                Arguments = arguments;
            }

            public string Hub { get; private set; }

            public string Method { get; private set; }

            public object[] Arguments { get; private set; }

            public override string ToString()
            {
                return Hub + "." + Method + "(" + string.Join(", ", Array.ConvertAll(Arguments, a => a == null ? "null" : a.ToString())) + ")";
            }
        }

        private readonly List<HubCall> calls = new List<HubCall>();

        internal GameServerStandIn(Connection connection)
        {
            Connection = connection;
        }

        public Connection Connection { get; private set; }

        /// <summary>A copy of every call received so far, oldest first.</summary>
        public List<HubCall> Calls
        {
            get
            {
                lock (calls)
                {
                    return new List<HubCall>(calls);
                }
            }
        }

        /// <summary>The calls of that hub method (hub names ignore case), oldest first.</summary>
        public List<HubCall> CallsOf(string hubName, string method)
        {
            return Calls.FindAll(c => string.Equals(c.Hub, hubName, StringComparison.OrdinalIgnoreCase) && c.Method == method);
        }

        public void ClearCalls()
        {
            lock (calls)
            {
                calls.Clear();
            }
        }

        /// <summary>
        /// Sends the client hub a call of its method, delivered to the hub's On callback as a MethodCallMessage
        /// during the next frame. False (nothing sent) when the connection is not Connected, has no hub of that
        /// name, or the hub has no callback for that method.
        /// </summary>
        public bool Send(string hubName, string methodName, params object[] args)
        {
            Hub hub = Connection[hubName];
            if (Connection.State != ConnectionStates.Connected || hub == null || !hub.Listens(methodName))
            {
                return false;
            }
            MethodCallMessage message = new MethodCallMessage(methodName, args ?? new object[0]);
            EngineHost.Post(() =>
            {
                if (Connection.State == ConnectionStates.Connected)
                {
                    hub.Deliver(message);
                }
            });
            return true;
        }

        /// <summary>Drops the connection during the next frame: the client raises OnError, then closes.</summary>
        public void Disconnect(string error)
        {
            EngineHost.Post(() => Connection.Fail(error));
        }

        internal void Receive(string hubName, string method, object[] args)
        {
            HubCall call = new HubCall(hubName, method, args);
            lock (calls)
            {
                calls.Add(call);
            }
        }
    }
}

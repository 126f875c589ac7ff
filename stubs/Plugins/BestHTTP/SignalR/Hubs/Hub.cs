// Stand-in for the BestHTTP plug-in's SignalR client hub: Call sends a server method call through the in-process
// Connection (recorded by connection.Server); On binds a callback to a method the server calls on this hub.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Messages;
using UnityEngine;

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
        private readonly Dictionary<string, OnMethodCallCallbackDelegate> callbacks = new Dictionary<string, OnMethodCallCallbackDelegate>();

        public Hub(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Connection Connection { get; internal set; }

        public void On(string method, OnMethodCallCallbackDelegate callback)
        {
            callbacks[method] = callback;
        }

        /// <summary>Calls the server method; false (nothing sent) unless the connection is Connected.</summary>
        public bool Call(string method, params object[] args)
        {
            if (Connection == null || Connection.State != ConnectionStates.Connected)
            {
                return false;
            }
            Connection.Server.Receive(Name, method, args == null ? new object[0] : (object[])args.Clone());
            return true;
        }

        internal bool Listens(string method)
        {
            return callbacks.ContainsKey(method);
        }

        internal void Deliver(MethodCallMessage message)
        {
            OnMethodCallCallbackDelegate callback;
            if (!callbacks.TryGetValue(message.Method, out callback))
            {
                return;
            }
            try
            {
                callback(this, message);
            }
            catch (Exception ex)
            {
                // As the plug-in does, an exception thrown by a hub callback is logged and goes no further.
                Debug.LogError("Hub " + Name + "." + message.Method + ": " + ex);
            }
        }
    }
}

// Stand-in for the BestHTTP plug-in's SignalR client connection. The game's server speaks classic SignalR,
// which nothing here can host, so the connection is in-process: Open() reaches Connected during the next frame,
// each Hub.Call while connected is recorded by this connection's game-server stand-in (Server), and the
// server's Send(...) reaches a hub's On callback during the next frame. Events are raised on the main thread.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public sealed class Connection
    {
        public Connection(Uri uri) : this(uri, new Hub[0])
        {
        }

        public Connection(Uri uri, params string[] hubNames) : this(uri, HubsNamed(hubNames))
        {
        }

        public Connection(Uri uri, params Hub[] hubs)
        {
            Uri = uri;
            Hubs = hubs ?? new Hub[0];
            foreach (Hub hub in Hubs)
            {
                hub.Connection = this;
            }
            AdditionalQueryParams = new Dictionary<string, string>();
            State = ConnectionStates.Initial;
            Server = new GameServerStandIn(this);
        }

        public event OnConnectedDelegate OnConnected;
        public event OnClosedDelegate OnClosed;
        public event OnErrorDelegate OnError;
        public event OnStateChanged OnStateChanged;
        public event OnNonHubMessageDelegate OnNonHubMessage;
        public event OnConnectedDelegate OnReconnecting;
        public event OnConnectedDelegate OnReconnected;

        public Uri Uri { get; private set; }

        public ConnectionStates State { get; private set; }

        public Hub[] Hubs { get; private set; }

        /// <summary>Query parameters the client would add to its requests (kept, nothing is sent).</summary>
        public Dictionary<string, string> AdditionalQueryParams { get; set; }

        /// <summary>The game server this connection talks to: records the hub calls and sends messages to hubs.</summary>
        public GameServerStandIn Server { get; private set; }

        public Hub this[int index]
        {
            get { return Hubs[index]; }
        }

        /// <summary>The hub of that name (SignalR hub names ignore case), or null.</summary>
        public Hub this[string hubName]
        {
            get
            {
                foreach (Hub hub in Hubs)
                {
                    if (string.Equals(hub.Name, hubName, StringComparison.OrdinalIgnoreCase))
                    {
                        return hub;
                    }
                }
                return null;
            }
        }

        public void Open()
        {
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed)
            {
                return;
            }
            SetState(ConnectionStates.Connecting);
            EngineHost.Post(() =>
            {
                if (State != ConnectionStates.Connecting)
                {
                    return;
                }
                SetState(ConnectionStates.Connected);
                if (OnConnected != null)
                {
                    OnConnected(this);
                }
            });
        }

        public void Reconnect()
        {
            if (State != ConnectionStates.Connected)
            {
                return;
            }
            SetState(ConnectionStates.Reconnecting);
            if (OnReconnecting != null)
            {
                OnReconnecting(this);
            }
            EngineHost.Post(() =>
            {
                if (State != ConnectionStates.Reconnecting)
                {
                    return;
                }
                SetState(ConnectionStates.Connected);
                if (OnReconnected != null)
                {
                    OnReconnected(this);
                }
            });
        }

        public void Close()
        {
            if (State == ConnectionStates.Closed)
            {
                return;
            }
            SetState(ConnectionStates.Closed);
            if (OnClosed != null)
            {
                OnClosed(this);
            }
        }

        /// <summary>What the client does when its transport fails: OnError, then Close.</summary>
        internal void Fail(string error)
        {
            if (State == ConnectionStates.Closed)
            {
                return;
            }
            if (OnError != null)
            {
                OnError(this, error);
            }
            Close();
        }

        private void SetState(ConnectionStates newState)
        {
            ConnectionStates oldState = State;
            State = newState;
            if (OnStateChanged != null)
            {
                OnStateChanged(this, oldState, newState);
            }
        }

        private static Hub[] HubsNamed(string[] hubNames)
        {
            if (hubNames == null)
            {
                return new Hub[0];
            }
            Hub[] hubs = new Hub[hubNames.Length];
            for (int i = 0; i < hubNames.Length; i++)
            {
                hubs[i] = new Hub(hubNames[i]);
            }
            return hubs;
        }
    }
}

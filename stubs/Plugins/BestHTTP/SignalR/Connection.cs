// Stand-in for the BestHTTP plug-in's SignalR client connection. The game's server speaks classic SignalR,
// which nothing here can host, so the connection is in-process: Open() reaches Connected during the next frame,
// each Hub.Call while connected is recorded by this connection's game-server stand-in (Server), and the
// server's Send(...) reaches a hub's On callback during the next frame. Events are raised on the main thread.
using System;
using BestHTTP.SignalR.Hubs;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public sealed class Connection
    {
        public Connection(Uri uri, params Hub[] hubs)
        {
            Hubs = hubs ?? new Hub[0];
            foreach (Hub hub in Hubs)
            {
                hub.Connection = this;
            }
            State = ConnectionStates.Initial;
            Server = new GameServerStandIn(this);
        }

        public event OnConnectedDelegate OnConnected;
        public event OnClosedDelegate OnClosed;
        public event OnErrorDelegate OnError;

        public ConnectionStates State { get; private set; }

        public Hub[] Hubs { get; private set; }

        /// <summary>The game server this connection talks to: records the hub calls and sends messages to hubs.</summary>
        public GameServerStandIn Server { get; private set; }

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
            State = ConnectionStates.Connecting;
            EngineHost.Post(() =>
            {
                if (State != ConnectionStates.Connecting)
                {
                    return;
                }
                State = ConnectionStates.Connected;
                if (OnConnected != null)
                {
                    OnConnected(this);
                }
            });
        }

        public void Close()
        {
            if (State == ConnectionStates.Closed)
            {
                return;
            }
            State = ConnectionStates.Closed;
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
    }
}

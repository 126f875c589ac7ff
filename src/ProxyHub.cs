using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using UnityEngine;
using LitJson;

/// <summary>
/// Asks the proxy for the main server address before the other hubs are used.
/// </summary>
public class ProxyHub : Hub
{
    public ProxyHub (string name) : base(name)
    {
        On ("GetConnectionStringCallback", GetConnectionStringCallback);
    }

    /// <summary>
    /// Gets the connection.
    /// </summary>
    /// <returns>The connection.</returns>
    /// <param name="userName">User name.</param>
    public void GetConnection (string userName)
    {
        Call ("GetConnection", userName);
    }




    //----------------------------------callback
    /// <summary>
    /// Raises the get connection string callback event when connection success.
    /// </summary>
    /// <param name="hub">Hub.</param>
    /// <param name="msg">Message.</param>
    public void GetConnectionStringCallback (Hub hub, MethodCallMessage msg)
    {
        string s = msg.Arguments [0].ToString ();
        // A non-empty reply becomes the base URL for later connections; an empty reply means no
        // server slot is available.
        if (!string.IsNullOrEmpty (s)) {
            ServiceData.baseURL = s;
            EventManager.Instance.Invoke (ActionType.CONNECT_PROXY_SUCCESS, s);
        } else {
            EventManager.Instance.Invoke (ActionType.SERVER_FULL, s);
        }

    }

}

/// <summary>
/// SignalR connection events: non-hub messages, state changes, errors and connection lifecycle
/// stages.
/// </summary>
public enum SignalREvent {
    OnNonHubMessage,
    OnStateChanged,
    OnError,
    OnConnected,
    OnReconnecting,
    OnReconnected,
    OnDisconnected
}

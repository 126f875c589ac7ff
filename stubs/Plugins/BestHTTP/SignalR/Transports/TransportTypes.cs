// Stand-in for the BestHTTP plug-in's SignalR transports namespace. The stand-in connection is in-process and
// uses none of them; the type keeps the namespace that the game's hubs import.
namespace BestHTTP.SignalR.Transports
{
    public enum TransportTypes
    {
    }
}

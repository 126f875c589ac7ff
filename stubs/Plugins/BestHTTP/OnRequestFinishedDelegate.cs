// Stand-in for the BestHTTP plug-in (HTTP client): the callback of a finished request. The response is
// null when none arrived.
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}

// Stand-in for the BestHTTP plug-in (HTTP client): the request methods.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}

// Stand-in for the Facebook SDK for Unity (sign-in service): the methods of a Graph API call.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        POST
    }
}

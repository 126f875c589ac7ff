// Stand-in for the Facebook SDK for Unity (sign-in service): the result of a Graph API call.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}

// Stand-in for the Facebook SDK for Unity (sign-in service): the result of a log-in.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}

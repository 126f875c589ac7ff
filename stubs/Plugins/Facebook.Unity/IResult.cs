// Stand-in for the Facebook SDK for Unity (sign-in service): the result every call answers with.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }
    }
}

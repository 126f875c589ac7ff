// Stand-in for the Facebook SDK for Unity (sign-in service): the error result every log-in or API call gets here.
namespace Facebook.Unity
{
    internal class FacebookErrorResult : ILoginResult, IGraphResult
    {
        public FacebookErrorResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }
    }
}

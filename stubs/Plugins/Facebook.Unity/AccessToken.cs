// Stand-in for the Facebook SDK for Unity (sign-in service): a log-in's token. Nobody is ever logged in here, so
// CurrentAccessToken stays null.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }
}

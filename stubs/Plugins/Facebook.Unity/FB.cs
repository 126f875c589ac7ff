// Stand-in for the Facebook SDK for Unity (sign-in service). The SDK initialises, but no Facebook account can be
// reached here: nobody is ever logged in, and a log-in or API call answers its callback, during the next frame,
// with an error result.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string NotAvailable = "Facebook is not reachable from this build";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            EngineHost.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Answer(callback);
        }

        private static void Answer<T>(FacebookDelegate<T> callback) where T : class, IResult
        {
            if (callback == null)
            {
                return;
            }
            T result = new FacebookErrorResult(NotAvailable) as T;
            EngineHost.Post(() => callback(result));
        }
    }
}

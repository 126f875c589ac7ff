/*
 * Callback contract for native push: device token, incoming message, error.
 */
namespace AssemblyCSharpfirstpass {
    public interface App42NativePushListener {
        void onDeviceToken (string regId);
        void onMessage (string message);
        void onError (string error);
    }
}

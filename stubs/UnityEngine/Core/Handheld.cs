// Stand-in for the Unity engine's API: UnityEngine.Handheld (full-screen movies play nothing here).
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2
    }

    public enum FullScreenMovieScalingMode
    {
        Fill = 3
    }

    public static class Handheld
    {
        /// <summary>Returns at once: there is no movie player.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return false;
        }
    }
}

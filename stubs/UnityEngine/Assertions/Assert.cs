// Stand-in for the Unity engine's API: UnityEngine.Assertions.Assert (a failed assertion throws, as with Assert.raiseExceptions).
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message) : base(message) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) throw new AssertionException(message ?? "Assertion failed: value was false.");
        }
    }
}

// Stand-in for the Unity engine's API: UnityEngine.Assertions.Assert (the game imports the namespace and asserts nothing).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

// Stand-in for the CnControls plug-in (on-screen joystick input): nothing is ever touched, so every axis reads 0.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}

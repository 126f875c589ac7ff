// Stand-in for the CnControls plug-in (on-screen joystick): holds its settings and images; it is never touched.
using UnityEngine;
using UnityEngine.UI;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        /// <summary>Hide the joystick while it is not touched.</summary>
        public bool HideOnRelease;

        /// <summary>Move the joystick to where the finger first touches.</summary>
        public bool SnapsToFinger;

        public Image JoystickBase;

        public Image Stick;
    }
}

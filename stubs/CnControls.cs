// Stand-in for the touch-controls asset (CnControls): the host presses the buttons.
namespace CnControls
{
    public static class CnInputManager
    {
        public static bool GetButtonDown(string buttonName) => UnityEngine.Host.down.Contains(buttonName);
    }

    public class Touchpad : UnityEngine.MonoBehaviour
    {
        public float Sensivity = 1;
    }
}

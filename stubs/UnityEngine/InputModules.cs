// Stand-in for the input modules of UnityEngine.EventSystems: StandaloneInputModule (keys and
// gamepads, with the Input axis and button names it reads, Unity's defaults until set) and
// TouchInputModule. They keep their settings and whether they are enabled; the host hands the
// events on (Engine.Click, Engine.Submit).
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : MonoBehaviour
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
    }

    public class TouchInputModule : MonoBehaviour
    {
    }
}

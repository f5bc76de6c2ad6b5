// The scene's gamepad part: the EventSystem's controller and touch input modules, and the
// ControllerManager that switches between them as a pad is plugged in or out.
using LanbeTra.Lanvaren.UI;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        public static void BuildControllerManager()
        {
            var go = Engine.Inactive("ControllerManager", null);
            var manager = go.AddComponent<ControllerManager>();
            manager.inputControllerModule = go.AddComponent<StandaloneInputModule>();
            manager.inputTouchModule = go.AddComponent<TouchInputModule>();
            go.SetActive(true);
        }
    }
}

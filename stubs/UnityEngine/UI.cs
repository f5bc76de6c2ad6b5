// Stand-in for the uGUI parts of UnityEngine.UI: Graphic (Image, Text), Selectable (Toggle).
// They keep their fields and draw nothing; a Graphic that is enabled is what a pointer hits
// (Engine.Click), and Select hands OnSelect to the ISelectHandlers on the selected object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        public void Select()
        {
            foreach (ISelectHandler h in GetComponents<ISelectHandler>()) { h.OnSelect(new BaseEventData()); }
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }
}

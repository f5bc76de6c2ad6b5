// Stand-in for the uGUI parts of UnityEngine.UI: Graphic (Image, Text), Selectable (Toggle).
// They keep their fields and draw nothing; a Graphic that is enabled is what a pointer hits
// (Engine.Click), and Select hands OnSelect to the ISelectHandlers on the selected object. A
// Toggle flips at a click (the host's pointer-up) or a submit; a change of isOn goes to the
// listeners of onValueChanged.
using UnityEngine.Events;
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

    public class Toggle : Selectable, IPointerUpHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) { return; }
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isOn = !isOn;
        }

        public void OnSubmit(BaseEventData eventData)
        {
            isOn = !isOn;
        }
    }
}

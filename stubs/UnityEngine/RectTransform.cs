// Stand-in for the UI layout types of UnityEngine: RectTransform (the Transform of a UI object:
// its anchored position is its local x and y; size and offsets are kept), CanvasGroup (alpha,
// and whether its objects take input: Engine.Click skips an object under a group that blocks no
// raycasts) and Sprite (an image asset, known by its name).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        internal Vector2 size;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) { this.size.x = size; }
            else { this.size.y = size; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Sprite : Object
    {
    }
}

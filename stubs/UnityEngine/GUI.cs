// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, Rect), used by the
// debug tools' OnGUI: it draws nothing; it records each frame's boxes and buttons for the host,
// and a button returns true in the frame after the host clicked its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>What OnGUI showed in the frame being drawn ("box: text", "button: text").</summary>
        internal static List<string> drawn = new List<string>();
        internal static List<string> lastFrame = new List<string>();
        /// <summary>Labels the host clicked, answered by the next OnGUI that shows them.</summary>
        internal static HashSet<string> clicked = new HashSet<string>();

        public static void Box(Rect position, string text, GUIStyle style)
        {
            drawn.Add("box: " + text);
        }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("button: " + text);
            return clicked.Remove(text);
        }
    }
}

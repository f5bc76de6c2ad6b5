// Stand-in for UnityEngine.Debug: Log writes a line to standard output; the editor's pause and
// debug lines have no editor here and do nothing.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void Break() { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

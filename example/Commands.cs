// The example's commands (see README): run the loop, feed input, hand UI events to the objects
// and print what the game shows.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Commands
    {
        /// <summary>
        /// DeclaredOnly limits each listing to the members a type declares itself. Show walks up
        /// the base types, so each member is printed once, under the type that declares it.
        /// </summary>
        private const BindingFlags DECLARED = BindingFlags.Public | BindingFlags.DeclaredOnly;

        public static void Run(string line)
        {
            // Splitting on spaces with empty entries dropped turns "wait   2" into ["wait", "2"].
            // A blank line, or one whose first word starts with #, does nothing.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) { return; }
            // rest is everything after the command word with its inner spaces kept, for arguments
            // that are names or lists: "click Play Button" gives "Play Button".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                Execute(words, rest);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing argument word throws IndexOutOfRangeException, an unparsable number
                // FormatException, and an unknown key name ArgumentException. These are reported
                // and the run goes on; any other exception propagates to the caller.
                Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
            }
        }

        private static float F(string s)
        {
            // Invariant culture makes "0.5" parse the same whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static KeyCode Key(string s)
        {
            // Parsing ignores case, so "space" and "Space" give the same key; Enum.Parse also
            // accepts a numeric string as the underlying value.
            return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
        }

        private static void Execute(string[] w, string rest)
        {
            switch (w[0])
            {
            case "wait": Engine.Run(F(w[1])); break;
            case "key": Engine.PressKey(Key(w[1])); break;
            case "hold": Engine.HoldKey(Key(w[1])); break;
            case "release": Engine.ReleaseKey(Key(w[1])); break;
            case "mouse": Engine.MoveMouse(F(w[1]), F(w[2])); break;
            case "mousedown": Engine.MouseButton(true); break;
            case "mouseup": Engine.MouseButton(false); break;
            case "touch":
                // Coordinates come in pairs, and integer division drops an odd trailing word:
                // "touch 1 2 3" gives one point (1, 2). With no coordinates the array is empty and
                // the check below rejects it.
                Vector2[] points = new Vector2[(w.Length - 1) / 2];
                for (int i = 0; i < points.Length; i++) { points[i] = new Vector2(F(w[1 + 2 * i]), F(w[2 + 2 * i])); }
                if (points.Length == 0) { throw new FormatException("touch X Y [X Y]"); }
                Engine.TouchDown(points);
                break;
            case "move": Engine.TouchMove(new Vector2(F(w[1]), F(w[2]))); break;
            case "lift": Engine.TouchLift(); break;
            case "pad":
                Engine.PlugJoysticks(rest.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                break;
            // The index is parsed as an int and rebuilt into an axis name: "axis 2 0.5" sets "Joy1
            // Axis 2" to 0.5.
            case "axis": Engine.SetAxis("Joy1 Axis " + int.Parse(w[1]), F(w[2])); break;
            // The button number is added to 350 and cast to KeyCode, so "button 3" presses the key
            // whose value is 353.
            case "button": Engine.PressKey((KeyCode)(350 + int.Parse(w[1]))); break;
            case "click":
                if (!Engine.Click(rest)) { Console.WriteLine("no active object or button: " + rest); }
                break;
            case "submit":
                if (!Engine.Submit(rest)) { Console.WriteLine("no active object: " + rest); }
                break;
            case "show": Show(rest); break;
            case "scene": Scene(); break;
            // Host.Done reads this flag, so the run loop can stop after this command.
            case "quit": Engine.QuitRequested = true; break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }

        private static void Scene()
        {
            // The loaded level indexes Engine.SceneNames, which Host.Start fills with LEVELS + 2
            // names.
            Console.WriteLine("level " + Application.loadedLevel + " (" + Engine.SceneNames[Application.loadedLevel] + ")"
                              + ", time " + Format(Time.time));
            // All objects are copied once; Tree rescans this same array to find each object's
            // children.
            GameObject[] all = Engine.Objects.ToArray();
            foreach (GameObject go in all)
            {
                // Only roots start a tree. Children are reached through their parent, so each
                // active object prints once, indented under it.
                if (go.transform.parent == null) { Tree(go, all, 1); }
            }
            foreach (string gui in Engine.GuiLastFrame) { Console.WriteLine("  gui " + gui); }
        }

        /// <summary>An active object and, below it, its active children.</summary>
        private static void Tree(GameObject go, GameObject[] all, int depth)
        {
            // Returning here also skips the whole subtree, because descendants are only reached
            // through this object.
            if (!go.activeInHierarchy) { return; }
            Console.WriteLine(new string(' ', 2 * depth) + go.name);
            foreach (GameObject child in all)
            {
                if (child.transform.parent == go.transform) { Tree(child, all, depth + 1); }
            }
        }

        private static void Show(string name)
        {
            // If Engine.Find gives nothing, the first object in Engine.Objects whose name matches
            // exactly is used.
            GameObject go = Engine.Find(name) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
            if (go == null)
            {
                // With no matching object, the name is tried as a simple type name in the assembly
                // that holds GameSettings, and that type's static members are printed.
                Type type = typeof(LanbeTra.GameKit.GameSettings).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
                if (type == null) { Console.WriteLine("no object: " + name); return; }
                Console.WriteLine(type.FullName);
                Members(type, null);
                return;
            }
            Transform t = go.transform;
            Console.WriteLine(go.name + " active=" + go.activeSelf + (go.activeInHierarchy ? "" : " (inactive in hierarchy)")
                              + " position=" + Format(t.position) + " rotation=" + Format(t.rotation.eulerAngles)
                              + " layer=" + go.layer);
            foreach (Component c in t.GetComponents<Component>())
            {
                // Transform is skipped because position and rotation are already in the header
                // line.
                if (c.GetType() == typeof(Transform)) { continue; }
                Console.WriteLine("  " + c.GetType().Name);
                // The loop climbs base types and stops before Component or Transform. Static
                // members are listed only for types outside the assembly of UnityEngine.Object.
                for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
                {
                    Members(type, c);
                    if (type.Assembly != typeof(Object).Assembly) { Members(type, null); }
                }
            }
        }

        /// <summary>A type's own public fields and properties: the instance's, or the static ones.</summary>
        private static void Members(Type type, object instance)
        {
            BindingFlags kind = instance == null ? BindingFlags.Static : BindingFlags.Instance;
            string prefix = instance == null ? "    static " : "    ";
            foreach (FieldInfo f in type.GetFields(DECLARED | kind))
            {
                // Constants and delegate-typed fields are skipped.
                if (f.IsLiteral || f.FieldType.IsSubclassOf(typeof(Delegate))) { continue; }
                Console.WriteLine(prefix + f.Name + " = " + Format(f.GetValue(instance)));
            }
            foreach (PropertyInfo p in type.GetProperties(DECLARED | kind))
            {
                // Indexers and set-only properties are skipped. A getter that throws shows the
                // inner exception's type name, such as "(NullReferenceException)".
                if (p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null) { continue; }
                string value;
                try { value = Format(p.GetValue(instance)); }
                catch (TargetInvocationException e) { value = "(" + e.InnerException.GetType().Name + ")"; }
                Console.WriteLine(prefix + p.Name + " = " + value);
            }
        }

        private static string Format(object value)
        {
            // Material and Mesh are checked before the general Object case. The != null test uses
            // Object's equality operator, so anything that operator treats as null falls through
            // and prints "null" below.
            if (value is Material && (Material)value != null)
            {
                var m = (Material)value;
                return m.name + " offset " + Format(m.mainTextureOffset) + " scale " + Format(m.mainTextureScale);
            }
            if (value is Mesh && (Mesh)value != null) { return Format(((Mesh)value).vertices); }
            if (value is Object) { return (Object)value == null ? "null" : ((Object)value).name; }
            if (value == null) { return "null"; }
            // Floats print with at most three decimals: 1.23456 gives "1.235" and 2 gives "2".
            if (value is float) { return ((float)value).ToString("0.###", CultureInfo.InvariantCulture); }
            if (value is Vector3)
            {
                var v = (Vector3)value;
                return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")";
            }
            if (value is Vector2)
            {
                var v = (Vector2)value;
                return "(" + Format(v.x) + ", " + Format(v.y) + ")";
            }
            // A string is excluded because it is an IEnumerable of chars. Other sequences format
            // each element recursively, so a mesh prints as "[(0, 1, 0), ...]".
            if (value is IEnumerable && !(value is string))
            {
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
            }
            // Everything else goes through Convert.ToString with invariant culture, so a double
            // prints with a dot.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

// The engine stand-in's loop and its host surface (not a Unity API): the host (the example, the
// tests) sets the settings, builds each scene in code through SceneBuilder, feeds input and
// steps frames. A frame is one fixed step of 0.02 s: Start for new behaviours, FixedUpdate,
// physics, WaitForFixedUpdate, Update, coroutines, LateUpdate, OnGUI, WaitForEndOfFrame, then
// the destroys and the level load asked for during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        /// <summary>Builds the objects of a scene, by its build index.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>The scenes' names by build index; their count is Application.levelCount.</summary>
        public static string[] SceneNames = new string[0];
        public static bool QuitRequested;
        /// <summary>What the scripts threw: logged, and the loop goes on, as in Unity.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int FrameCount { get; private set; }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<KeyValuePair<string, Action>> inputQueue = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int pendingLoad = -1;
        private static int resumePoint;

        public static RuntimePlatform Platform
        {
            set { Application.platform = value; }
        }

        public static string PersistentDataPath
        {
            set { Application.persistentDataPath = value; }
        }

        /// <summary>Forgets every object, input, time and setting, as a fresh start of the engine.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            inputQueue.Clear();
            Errors.Clear();
            pendingLoad = -1;
            resumePoint = 0;
            FrameCount = 0;
            QuitRequested = false;
            SceneBuilder = null;
            SceneNames = new string[0];
            Time.time = 0;
            Time.levelLoadTime = 0;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.systemLanguage = SystemLanguage.English;
            Application.persistentDataPath = ".";
            Application.levelCount = 0;
            Application.loadedLevel = 0;
            AudioListener.volume = 1f;
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.axes.Clear();
            Input.touches.Clear();
            Input.joystickNames = new string[0];
            Input.mousePosition = Vector3.zero;
            Input.resetFrame = -1;
            GUI.drawn.Clear();
            GUI.lastFrame.Clear();
            GUI.clicked.Clear();
            Physics2D.contacts.Clear();
            UnityEngine.Random.generator = new System.Random(0);
        }

        /// <summary>Builds the first scene, as the player does at launch (no OnLevelWasLoaded).</summary>
        public static void Start(int index)
        {
            Application.levelCount = SceneNames.Length;
            Application.loadedLevel = index;
            Time.levelLoadTime = Time.time;
            if (SceneBuilder != null) { SceneBuilder(index); }
        }

        /// <summary>Runs the loop for the given game time (whole steps of 0.02 s).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) { Frame(); }
        }

        public static void Frame()
        {
            FrameCount++;
            Time.time = FrameCount * Time.fixedDeltaTime;
            BeginInput();
            RunStarts();
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Resume(w => w.kind == Wait.Fixed);
            RunStarts();
            Broadcast("Update");
            Resume(w => w.frame < FrameCount &&
                   (w.kind == Wait.Frame || (w.kind == Wait.Seconds && Time.time >= w.until - 1e-4f)));
            Broadcast("LateUpdate");
            GUI.drawn = new List<string>();
            Broadcast("OnGUI");
            GUI.lastFrame = GUI.drawn;
            GUI.clicked.Clear();
            Resume(w => w.kind == Wait.EndOfFrame);
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) { DestroyNow(o); }
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }
        }

        #region objects

        /// <summary>The scene's objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.ToArray(); }
        }

        /// <summary>The first active object of that name, or null.</summary>
        public static GameObject Find(string name)
        {
            return objects.Find(go => go.activeInHierarchy && go.name == name);
        }

        /// <summary>A prefab: an object the host keeps outside the scene, for Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            objects.Remove(go);
            return go;
        }

        /// <summary>A sound asset for the scene's AudioSources, lasting the given seconds.</summary>
        public static AudioClip Clip(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }

        /// <summary>A material asset for the scene's renderers.</summary>
        public static Material Material(string name)
        {
            return new Material { name = name };
        }

        /// <summary>An inactive object, to add components to and set their fields before SetActive(true).</summary>
        public static GameObject Inactive(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) { go.transform.SetParent(parent); }
            return go;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RequestLoad(int index)
        {
            if (index >= 0 && index < SceneNames.Length) { pendingLoad = index; }
        }

        private static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) { DestroyNow(go); }
            }
            Application.loadedLevel = index;
            Time.levelLoadTime = Time.time;
            if (SceneBuilder != null) { SceneBuilder(index); }
            Broadcast("OnLevelWasLoaded", index, true);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) { destroyQueue.Add(obj); }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) { return; }
            GameObject go = obj as GameObject;
            if ((object)go == null)
            {
                var c = (Component)obj;
                if (c is Transform) { return; }
                var b = c as Behaviour;
                if ((object)b != null && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) { Send(b, "OnDisable"); }
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                return;
            }
            if (go.activeInHierarchy) { ActiveChanged(go, false); }
            var all = new List<Component>();
            go.Collect(all, true);
            foreach (Component c in all)
            {
                var b = c as Behaviour;
                if ((object)b != null && b.awoken && !b.destroyed) { Send(b, "OnDestroy"); }
            }
            foreach (Component c in all)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
                objects.Remove(c.gameObject);
                routines.RemoveAll(r => r.owner == c);
            }
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
        }

        /// <summary>Awake (once) and OnEnable of a component whose object is active.</summary>
        internal static void Wake(Component c)
        {
            // A particle system plays on awake, as Unity's do by default.
            if (c is ParticleSystem) { ((ParticleSystem)c).Play(false); }
            var b = c as Behaviour;
            if ((object)b == null || b.destroyed) { return; }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Send(b, "OnEnable"); }
        }

        /// <summary>An object and its active children became active or inactive in the hierarchy.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active && !go.activeInHierarchy) { return; }
                if (active) { Wake(c); continue; }
                var b = c as Behaviour;
                if ((object)b != null && b.awoken && b.enabled) { Send(b, "OnDisable"); }
                routines.RemoveAll(r => r.owner == c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) { ActiveChanged(child.gameObject, active); }
            }
        }

        #endregion

        #region messages

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) { return found; }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the message on a script if it has it; what it throws is logged.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            // A source set to play on awake starts each time it is enabled on an active object;
            // disabled, or its object deactivated, it stops.
            var source = target as AudioSource;
            if (message == "OnEnable" && (object)source != null && source.playOnAwake && source.clip != null) { source.Play(); }
            if (message == "OnDisable" && (object)source != null) { source.Stop(); }
            if (!(target is MonoBehaviour)) { return; }
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) { return; }
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator && target.gameObject.activeInHierarchy) { StartRoutine((MonoBehaviour)target, (IEnumerator)result); }
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        private static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        /// <summary>The message to every started, enabled script of an active object.</summary>
        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Send(b, message); }
            }
        }

        /// <summary>The message to every awake script of an active object, enabled or not.</summary>
        internal static void Broadcast(string message, object arg, bool evenDisabled)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awoken && (evenDisabled || b.enabled) && !b.destroyed && b.gameObject.activeInHierarchy) { Send(b, message, arg); }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) { continue; }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour) { list.Add((MonoBehaviour)c); }
                }
            }
            return list;
        }

        #endregion

        #region coroutines

        private enum Wait { Frame, Seconds, Fixed, EndOfFrame }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait kind;
            public float until;
            public int frame;
            public int point;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner, root = e };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator e)
        {
            routines.RemoveAll(r => r.owner == owner && r.root == e);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    routines.Remove(r);
                    Fail(e);
                    return;
                }
                if (!routines.Contains(r)) { return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { routines.Remove(r); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                r.frame = FrameCount;
                r.point = resumePoint;
                r.kind = Wait.Frame;
                if (y is WaitForSeconds) { r.kind = Wait.Seconds; r.until = Time.time + ((WaitForSeconds)y).m_Seconds; }
                else if (y is WaitForFixedUpdate) { r.kind = Wait.Fixed; }
                else if (y is WaitForEndOfFrame) { r.kind = Wait.EndOfFrame; }
                return;
            }
        }

        /// <summary>Goes on with the routines whose wait is over, those that waited before this point.</summary>
        private static void Resume(Predicate<Routine> due)
        {
            resumePoint++;
            foreach (Routine r in routines.ToArray())
            {
                if (r.point < resumePoint && routines.Contains(r) && due(r)) { Advance(r); }
            }
        }

        #endregion

        #region input

        /// <summary>Input waits in a queue: each frame takes events until one repeats a key already taken.</summary>
        private static void Queue(string channel, Action apply)
        {
            inputQueue.Add(new KeyValuePair<string, Action>(channel, apply));
        }

        private static void BeginInput()
        {
            Input.down.Clear();
            Input.up.Clear();
            for (int i = Input.touches.Count - 1; i >= 0; i--)
            {
                Touch t = Input.touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { Input.touches.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                Input.touches[i] = t;
            }
            var taken = new HashSet<string>();
            while (inputQueue.Count > 0 && taken.Add(inputQueue[0].Key))
            {
                Action apply = inputQueue[0].Value;
                inputQueue.RemoveAt(0);
                apply();
            }
        }

        private static void Press(int code)
        {
            if (Input.held.Add(code)) { Input.down.Add(code); }
        }

        private static void Release(int code)
        {
            if (Input.held.Remove(code)) { Input.up.Add(code); }
        }

        /// <summary>Down for one frame, up the next.</summary>
        public static void PressKey(KeyCode key)
        {
            HoldKey(key);
            ReleaseKey(key);
        }

        public static void HoldKey(KeyCode key)
        {
            Queue("key" + (int)key, () => Press((int)key));
        }

        public static void ReleaseKey(KeyCode key)
        {
            Queue("key" + (int)key, () => Release((int)key));
        }

        public static void MoveMouse(float x, float y)
        {
            Queue("mouse", () => Input.mousePosition = new Vector3(x, y, 0));
        }

        /// <summary>The left mouse button down or up.</summary>
        public static void MouseButton(bool down)
        {
            Queue("mouse0", () => { if (down) { Press(Input.MouseCode(0)); } else { Release(Input.MouseCode(0)); } });
        }

        /// <summary>Fingers down at these points, one touch each; the mouse follows the first, as Unity mirrors it.</summary>
        public static void TouchDown(params Vector2[] points)
        {
            Queue("touch", () =>
            {
                Input.touches.Clear();
                foreach (Vector2 p in points) { Input.touches.Add(new Touch { position = p, phase = TouchPhase.Began }); }
                if (points.Length > 0) { Input.mousePosition = points[0]; }
            });
        }

        /// <summary>The first finger moves to the point, and the mouse with it; the others move with it.</summary>
        public static void TouchMove(Vector2 to)
        {
            Queue("touch", () =>
            {
                if (Input.touches.Count == 0) { return; }
                Vector2 delta = to - Input.touches[0].position;
                for (int i = 0; i < Input.touches.Count; i++)
                {
                    Input.touches[i] = new Touch { position = Input.touches[i].position + delta, phase = TouchPhase.Moved };
                }
                Input.mousePosition = to;
            });
        }

        public static void TouchLift()
        {
            Queue("touch", () =>
            {
                for (int i = 0; i < Input.touches.Count; i++)
                {
                    Input.touches[i] = new Touch { position = Input.touches[i].position, phase = TouchPhase.Ended };
                }
            });
        }

        /// <summary>The connected gamepads, by name, in player order.</summary>
        public static void PlugJoysticks(params string[] names)
        {
            Input.joystickNames = (string[])names.Clone();
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        #endregion

        #region event system

        /// <summary>Pointer-up on the handlers of the named active object, and a click on an OnGUI button with that label.</summary>
        public static bool Click(string name)
        {
            bool found = GUI.lastFrame.Contains("button: " + name);
            if (found) { GUI.clicked.Add(name); }
            GameObject go = Find(name);
            if (go == null) { return found; }
            if (!Hit(go)) { return true; }
            foreach (IPointerUpHandler h in go.transform.GetComponents<IPointerUpHandler>()) { h.OnPointerUp(new PointerEventData()); }
            return true;
        }

        /// <summary>
        /// A pointer reaches an object as the EventSystem's raycast would: not under a CanvasGroup
        /// that blocks no raycasts, and on one of its Graphics that is enabled, if it has any.
        /// </summary>
        private static bool Hit(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) { return false; }
            }
            UnityEngine.UI.Graphic[] graphics = go.transform.GetComponents<UnityEngine.UI.Graphic>();
            return graphics.Length == 0 || Array.Exists(graphics, g => g.enabled);
        }

        public static bool Submit(string name)
        {
            GameObject go = Find(name);
            if (go == null) { return false; }
            foreach (ISubmitHandler h in go.transform.GetComponents<ISubmitHandler>()) { h.OnSubmit(new BaseEventData()); }
            return true;
        }

        /// <summary>What OnGUI showed in the last frame.</summary>
        public static IList<string> GuiLastFrame
        {
            get { return GUI.lastFrame.AsReadOnly(); }
        }

        #endregion
    }
}

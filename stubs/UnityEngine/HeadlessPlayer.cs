// Stand-in for the Unity engine: the headless player's frame loop, life cycle, messages and the
// host calls that example/ and tests/ use to register scenes and prefabs, run frames, click and drag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class HeadlessPlayer
    {
        // Fixed frame step in seconds: Time.deltaTime.
        public const float FrameStep = 0.02f;

        internal sealed class PendingInvoke { public MonoBehaviour target; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> ticking = new List<Component>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        // Objects given to Destroy(obj, t), with the time they go.
        internal static readonly List<Tuple<Object, float>> laterDestroys = new List<Tuple<Object, float>>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> _assets = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> _loadedAssets = new Dictionary<string, Object>();
        static readonly List<Collider2D[]> _touching = new List<Collider2D[]>();
        internal static int frameCount;
        internal static float time;
        internal static bool buildingAsset;
        static int _deferLifecycle;
        static string _pendingScene;

        /// <summary>The scene last loaded.</summary>
        public static string CurrentScene { get; private set; }
        /// <summary>Every line printed since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions and errors caught since the last Reset (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Where printed lines go; the console by default.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Raised by Reset, so the other stand-ins can drop their state.</summary>
        public static event Action OnReset;

        /// <summary>Starts a fresh player: no objects, time 0, PlayerPrefs read from dataPath (or the default folder).</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear(); behaviours.Clear(); ticking.Clear(); colliders.Clear();
            destroyQueue.Clear(); laterDestroys.Clear(); invokes.Clear(); coroutines.Clear(); _touching.Clear();
            _scenes.Clear(); _assets.Clear(); _loadedAssets.Clear();
            Log.Clear(); Errors.Clear();
            frameCount = 0; time = 0; _pendingScene = null; CurrentScene = null;
            Input.Clear();
            Application.persistentDataPath = persistentDataPath ?? Application.DefaultDataPath();
            // Unity's persistentDataPath always exists; the game writes files straight into it.
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
            if (OnReset != null) OnReset();
        }

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        /// <summary>A prefab or asset that Resources.Load returns for path; built once, on first load.</summary>
        public static void RegisterAsset(string path, Func<Object> build) { _assets[path] = build; }

        public static void Print(string line)
        {
            Log.Add(line);
            if (Output != null) Output(line);
        }

        internal static void Exception(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e.ToString());
            Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
        }

        static string FirstFrame(Exception e)
        {
            string s = e.StackTrace ?? string.Empty;
            int i = s.IndexOf('\n');
            return (i < 0 ? s : s.Substring(0, i)).Trim();
        }

        internal static void Error(string message) { Errors.Add(message); Print("Error: " + message); }

        // ---- assets and scenes ----

        internal static Object LoadAsset(string path)
        {
            Object asset;
            if (_loadedAssets.TryGetValue(path, out asset) && asset) return asset;
            Func<Object> build;
            if (!_assets.TryGetValue(path, out build)) return null;
            buildingAsset = true;
            try { asset = build(); }
            finally { buildingAsset = false; }
            _loadedAssets[path] = asset;
            return asset;
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        /// <summary>Unloads the scene (all but DontDestroyOnLoad objects) and builds the one registered as name.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!_scenes.TryGetValue(name, out build))
            {
                Error("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            int first = objects.Count;
            Build(build);
            CurrentScene = name;
            Print("scene loaded: " + name);
            Activate(objects.GetRange(first, objects.Count - first));
        }

        // Objects made inside build get their Awake/OnEnable only once build has returned.
        internal static void Build(Action build)
        {
            _deferLifecycle++;
            try { build(); }
            catch (Exception e) { Exception(e); }
            finally { _deferLifecycle--; }
        }

        internal static void Activate(List<GameObject> made)
        {
            foreach (GameObject go in made)
                if (!go.destroyed && (go.transform.parent == null || !made.Contains(go.transform.parent.gameObject))) ActivateTree(go);
        }

        // ---- life cycle ----

        internal static void AddComponentTo(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (go.isAsset) return;
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (c is ITicking) ticking.Add(c);
            if (c is Collider2D) colliders.Add((Collider2D)c);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || _deferLifecycle > 0 || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (_deferLifecycle > 0 || go.isAsset) return;
            if (nowActive) ActivateTree(go);
            else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.awoken) continue;
                foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                if (mb.enabled) Call(mb, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                // An asset such as a texture is only marked gone.
                if (c == null) { obj.destroyed = true; return; }
                // Only OnDestroy is sent; Unity sends OnDisable to an enabled, active script
                // before OnDestroy, which this stub never does.
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                Unregister(c);
                return;
            }
            // No OnDisable reaches the objects in this tree before their OnDestroy, unlike in
            // Unity.
            CallOnDestroy(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) { c.destroyed = true; Unregister(c); }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Unregister(Component c)
        {
            if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            if (c is ITicking) ticking.Remove(c);
            if (c is Collider2D) colliders.Remove((Collider2D)c);
        }

        // ---- messages ----

        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        // The most derived method of that name, of any access, as Unity finds messages: one taking
        // the argument's type when there is one, else one taking nothing.
        internal static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
        {
            string key = type.FullName + ":" + name + ":" + (hasArg ? (arg == null ? "null" : arg.GetType().FullName) : "");
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
                }
                found = one ?? none;
                if (found != null) break;
            }
            _methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg, hasArg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            }
            catch (Exception e) { Exception(e); }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg, bool requireReceiver = true)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Call((MonoBehaviour)c, name, value, hasArg)) received = true;
            if (!received && requireReceiver) Error("SendMessage " + name + " has no receiver on " + go.name + "!");
        }

        // ---- the frame ----

        /// <summary>Plays one frame: Start, Update, invokes, coroutines, engine parts, triggers, destroys, a scene load.</summary>
        public static void Step()
        {
            // Only Start and Update are sent: this loop calls no FixedUpdate or LateUpdate, and
            // triggers are checked after Update, while Unity runs physics before Update.
            frameCount++;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (inv.at > time + 1e-4f) continue;
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                if (FindMethod(inv.target.GetType(), inv.method, null, false) == null) Error("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, inv.method);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                if (frameCount >= co.resumeFrame && time + 1e-4f >= co.resumeAt) co.Resume();
                if (co.done) coroutines.Remove(co);
            }
            foreach (Component c in ticking.ToArray())
                if (!c.destroyed && c.owner.activeInHierarchy) ((ITicking)c).Tick(FrameStep);
            Triggers();
            Input.EndFrame();
            for (int i = laterDestroys.Count - 1; i >= 0; i--)
                if (laterDestroys[i].Item2 <= time + 1e-4f) { destroyQueue.Add(laterDestroys[i].Item1); laterDestroys.RemoveAt(i); }
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            time += FrameStep;
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Plays frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Step();
        }

        // Enabled colliders whose boxes overlap send OnTriggerEnter2D/OnTriggerExit2D to both
        // objects; only objects with a script that takes those messages are checked.
        static void Triggers()
        {
            // Any two enabled colliders on different objects are tested, by their x/y boxes alone;
            // Unity also requires isTrigger and a Rigidbody2D, and tests the real shapes.
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in colliders) if (c.isActiveAndEnabled) live.Add(c);
            List<Collider2D[]> now = new List<Collider2D[]>();
            Bounds[] bounds = null;
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                if (!Listens(a.gameObject)) continue;
                if (bounds == null) bounds = live.ConvertAll(c => c.bounds).ToArray();
                for (int j = 0; j < live.Count; j++)
                    if (a.gameObject != live[j].gameObject && bounds[i].Intersects(bounds[j])) now.Add(new[] { a, live[j] });
            }
            foreach (Collider2D[] pair in now)
                if (IndexOf(_touching, pair) < 0) SendMessage(pair[0].gameObject, "OnTriggerEnter2D", pair[1], true, false);
            foreach (Collider2D[] pair in _touching)
                if (IndexOf(now, pair) < 0 && !pair[0].destroyed && !pair[1].destroyed) SendMessage(pair[0].gameObject, "OnTriggerExit2D", pair[1], true, false);
            _touching.Clear();
            _touching.AddRange(now);
        }

        static int IndexOf(List<Collider2D[]> pairs, Collider2D[] pair)
        {
            for (int i = 0; i < pairs.Count; i++)
                if (ReferenceEquals(pairs[i][0], pair[0]) && ReferenceEquals(pairs[i][1], pair[1])) return i;
            return -1;
        }

        static bool Listens(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour && (FindMethod(c.GetType(), "OnTriggerEnter2D", null, true) != null || FindMethod(c.GetType(), "OnTriggerExit2D", null, true) != null)) return true;
            return false;
        }

        // ---- host input ----

        /// <summary>The active object of that name (a/b/c paths allowed), else an error.</summary>
        public static GameObject Find(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("no active object named '" + name + "'");
            return go;
        }

        public static Vector3 ScreenPointOf(GameObject go)
        {
            Camera cam = Camera.main;
            if (cam == null) throw new InvalidOperationException("no main camera");
            BoxCollider2D box = go.GetComponent<BoxCollider2D>();
            Vector3 world = box != null ? box.bounds.center : go.transform.position;
            return cam.WorldToScreenPoint(world);
        }

        /// <summary>A tap on the object: pointer down and up on its screen point, with the click handlers
        /// (IPointerClickHandler, Button.onClick) of it or its nearest parent that has one; a sprite
        /// whose colliders are all off is not hit.</summary>
        public static void Click(GameObject go)
        {
            Print("> click " + go.name);
            Vector3 p = ScreenPointOf(go);
            bool mouse = OnCollider(go);
            Input.Press(p);
            if (mouse) SendMessage(go, "OnMouseDown", null, false, false);
            Step();
            Input.Release(p);
            if (mouse)
            {
                SendMessage(go, "OnMouseUp", null, false, false);
                SendMessage(go, "OnMouseUpAsButton", null, false, false);
            }
            PointerEventData data = new PointerEventData { position = p };
            // A sprite whose colliders are all turned off can't be hit by the pointer.
            if (go.GetComponent<Collider2D>() != null && !mouse && go.GetComponent<UI.Graphic>() == null) { Step(); return; }
            // Handlers are found by walking up from the object, not by a raycast, so an object
            // covered by another is still clicked, which Unity's event system would not do.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || !b.isActiveAndEnabled) continue;
                    if (c is IPointerClickHandler) { handled = true; Guard(() => ((IPointerClickHandler)c).OnPointerClick(data)); }
                    if (c is UI.Button) { handled = true; Guard(() => ((UI.Button)c).onClick.Invoke()); }
                }
                if (handled) break;
            }
            Step();
        }

        /// <summary>Drags the object onto the target in ten frames, holds it there for holdSeconds
        /// (sweeping over the target's collider, or circling a little where it has none), then
        /// releases it. UI drags get the drag handlers, sprites with an enabled collider
        /// OnMouseDown/OnMouseDrag/OnMouseUp.</summary>
        public static void Drag(GameObject go, GameObject target, float holdSeconds = 0)
        {
            Print("> drag " + go.name + " " + target.name);
            Vector3 from = ScreenPointOf(go), to = ScreenPointOf(target);
            Component ui = null;
            foreach (Component c in go.components) if (c is IDragHandler) { ui = c; break; }
            PointerEventData data = new PointerEventData { position = from };
            bool mouse = ui == null && OnCollider(go);
            Input.Press(from);
            if (ui != null) Guard(() => ((IBeginDragHandler)ui).OnBeginDrag(data));
            else if (mouse) SendMessage(go, "OnMouseDown", null, false, false);
            Step();
            List<Vector3> path = new List<Vector3>();
            for (int i = 1; i <= 10; i++) path.Add(Vector3.Lerp(from, to, i / 10f));
            path.AddRange(Sweep(target, to, (int)Math.Round(holdSeconds / FrameStep)));
            foreach (Vector3 p in path)
            {
                Input.mousePosition = p;
                data.position = p;
                if (ui != null) Guard(() => ((IDragHandler)ui).OnDrag(data));
                else if (mouse) SendMessage(go, "OnMouseDrag", null, false, false);
                Step();
            }
            Input.Release(Input.mousePosition);
            if (ui != null) Guard(() => ((IEndDragHandler)ui).OnEndDrag(data));
            else if (mouse) SendMessage(go, "OnMouseUp", null, false, false);
            Step();
        }

        // Back-and-forth rows over the target's collider box on screen, each pass shifted half a
        // row; a small circle around the point where the target has no collider.
        static List<Vector3> Sweep(GameObject target, Vector3 centre, int frames)
        {
            List<Vector3> path = new List<Vector3>();
            BoxCollider2D box = target.GetComponent<BoxCollider2D>();
            Camera cam = Camera.main;
            if (box == null)
            {
                for (int i = 0; i < frames; i++)
                    path.Add(centre + new Vector3((float)Math.Cos(i * 0.5) * 8, (float)Math.Sin(i * 0.5) * 8, 0));
                return path;
            }
            Bounds b = box.bounds;
            Vector3 lo = cam.WorldToScreenPoint(b.min), hi = cam.WorldToScreenPoint(b.max);
            const int rows = 8, perRow = 10;
            for (int pass = 0; path.Count < frames; pass++)
                for (int r = 0; r < rows && path.Count < frames; r++)
                {
                    float fy = Math.Min(1, (r + (pass % 2) * 0.5f) / (rows - 1));
                    for (int i = 0; i <= perRow && path.Count < frames; i++)
                    {
                        float fx = r % 2 == 0 ? i / (float)perRow : 1 - i / (float)perRow;
                        path.Add(new Vector3(lo.x + (hi.x - lo.x) * fx, lo.y + (hi.y - lo.y) * fy, 0));
                    }
                }
            return path;
        }

        // Unity sends the OnMouse messages only to an object whose enabled collider is hit.
        static bool OnCollider(GameObject go)
        {
            Collider2D c = go.GetComponent<Collider2D>();
            return c != null && c.isActiveAndEnabled;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Exception(e); }
        }

        /// <summary>What Unity does on quit: PlayerPrefs are written.</summary>
        public static void Quit() { PlayerPrefs.Save(); }
    }

    internal interface ITicking { void Tick(float dt); }

    public static class Time
    {
        /// <summary>
        /// Always the fixed 0.02 s step; in Unity deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return HeadlessPlayer.FrameStep; } }
        public static float time { get { return HeadlessPlayer.time; } }
    }

    public static class Input
    {
        static bool _held, _up;
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Only the left button (0) is ever held; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

        internal static void Press(Vector3 p) { mousePosition = p; _held = true; }
        internal static void Release(Vector3 p) { mousePosition = p; _held = false; _up = true; }
        internal static void EndFrame() { _up = false; }
        internal static void Clear() { _held = _up = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) { HeadlessPlayer.Print(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { HeadlessPlayer.Error(message == null ? "Null" : message.ToString()); }
    }
}

// Stand-in for the Unity engine's player loop. EngineHost is not Unity API: it is the host's side
// of the stand-in (frame step, run for N seconds, reset, levels, resources, assets, key and mouse
// input), plus the life cycle, coroutines, Invoke and Destroy that Unity runs behind the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_Frame;
        internal float m_Until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation counts as done from its creation, so progress reads 1 and a coroutine
        /// yielding it resumes on the next frame. Unity's operations, such as scene loads, finish
        /// over later frames.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal class InvokeEntry { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Object> s_BundleAssets = new Dictionary<string, Object>();
        static string s_PendingLevel;

        /// <summary>Addresses given to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool HasQuit { get; internal set; }
        /// <summary>File that PlayerPrefs.Save writes and that is read back at start.</summary>
        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.s_Path; }
            set { PlayerPrefs.s_Path = value; PlayerPrefs.s_Loaded = false; }
        }

        // ---------------------------------------------------------------- host calls

        /// <summary>Registers the builder of a level that Application.LoadLevel(name) calls.</summary>
        public static void RegisterLevel(string name, Action build) { s_Levels[name] = build; }

        /// <summary>Registers an asset that Resources.Load(path) returns; a GameObject becomes a prefab.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            s_Resources[path] = asset;
        }

        /// <summary>Registers an asset that an asset bundle listing its name can load.</summary>
        public static void RegisterBundleAsset(string name, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            s_BundleAssets[name] = asset;
        }

        /// <summary>Marks a GameObject (and its children) as an asset: out of the scene, no life cycle.</summary>
        public static void MakeAsset(GameObject go)
        {
            bool was = go.IsLive;
            go.m_IsAsset = true;
            LiveChanged(go, was);
        }

        /// <summary>A key (or KeyCode.Mouse0.. for mouse buttons) is down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key) { Input.s_Pending.Add(key); }
        public static void SetMouse(Vector3 position) { Input.mousePosition = position; }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt = 1f / 30f)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();
            RunStarts();
            SendMouseEvents();
            // No FixedUpdate is ever sent in this stub. A yielded WaitForFixedUpdate falls to the
            // plain next-frame wait at the end of Ready.
            foreach (MonoBehaviour mb in LiveBehaviours(true)) Call(mb, "Update", null, false);
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in LiveBehaviours(true)) Call(mb, "LateUpdate", null, false);
            RunCoroutines(true);
            RunDestroyQueue();
            if (s_PendingLevel != null) LoadLevelNow();
        }

        // OnMouseEnter/Over/Exit/Down/Up(AsButton) for the nearest collider under the mouse (Camera.main's ray), as Unity sends them.
        static GameObject s_MouseOver, s_MouseDown;
        static void SendMouseEvents()
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            GameObject over = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
            if (s_MouseOver != over)
            {
                if (s_MouseOver != null) s_MouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                if (over != null) over.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                s_MouseOver = over;
            }
            if (over != null) over.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonDown(0) && over != null) { s_MouseDown = over; over.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
            if (Input.GetMouseButtonUp(0) && s_MouseDown != null)
            {
                s_MouseDown.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (s_MouseDown == over) over.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                s_MouseDown = null;
            }
        }

        /// <summary>Runs frames until seconds have passed or the host quit.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            float end = Time.time + seconds - dt / 2;
            while (Time.time < end && !HasQuit) Step(dt);
        }

        /// <summary>Drops every object, coroutine, level, resource, key and setting: a new engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            s_Levels.Clear(); s_Resources.Clear(); s_BundleAssets.Clear(); OpenedUrls.Clear();
            s_PendingLevel = null; HasQuit = false; s_MouseOver = s_MouseDown = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.s_Loaded = false;
            Application.Reset(); QualitySettings.Reset(); SystemInfo.Reset(); Screen.Reset(); Cursor.Reset();
            EventSystems.EventSystem.current = null;
        }

        /// <summary>Runs a coroutine that belongs to no object (used by the library stand-ins).</summary>
        internal static Coroutine StartDetached(IEnumerator routine) { return StartCoroutine(routine, null); }

        // ---------------------------------------------------------------- life cycle

        static IEnumerable<MonoBehaviour> LiveBehaviours(bool started)
        {
            return s_Objects.ToArray().Where(g => g.IsLive).SelectMany(g => g.m_Components.ToArray()).OfType<MonoBehaviour>()
                .Where(mb => !mb.m_Destroyed && mb.m_Enabled && (!started || mb.m_Started)).ToList();
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = LiveBehaviours(false).Where(mb => !mb.m_Started && mb.m_Awoken).ToList()).Count > 0)
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_Started || !mb.m_GameObject.IsLive || !mb.m_Enabled || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    Call(mb, "Start", null, false);
                }
        }

        // Awake (once) and OnEnable for a component whose object is live.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake", null, false); }
            if (mb.m_Enabled && !mb.m_EnabledCalled && mb.m_GameObject.IsLive && !mb.m_Destroyed)
            {
                mb.m_EnabledCalled = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        static void Sleep(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Call(mb, "OnDisable", null, false);
        }

        // Called after a change that may have made go's subtree live or not live.
        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.IsLive;
            if (was == now) return;
            foreach (GameObject g in go.Subtree(true).ToList())
            {
                if (now && !g.IsLive) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (now) Wake(c);
                    else
                    {
                        Sleep(c);
                        StopCoroutines(co => co.m_Owner == c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || !b.m_GameObject.IsLive) return;
            if (b.m_Enabled) Wake(b); else Sleep(b);
        }

        // ---------------------------------------------------------------- messages by name

        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Method(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1)
                    .FirstOrDefault(x => x.GetParameters().Length == 0 || (withArg && x.GetParameters().Length == 1));
                if (m != null) { found = m; break; }
            }
            return s_Methods[key] = found;
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Calls a message by name as Unity does; true when the receiver had the method.
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            if (mb.m_Destroyed) return false;
            MethodInfo m = Method(mb.GetType(), name, withArg);
            if (m == null) return false;
            object r = Invoke(mb, m, arg);
            // Any message that returns an IEnumerator is started as a coroutine here, Awake and
            // Update included. Unity runs only some messages, such as Start, as coroutines and
            // states that Awake cannot be one.
            if (r is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(e, mb);
            return true;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            var co = new Coroutine { m_Routine = routine, m_Owner = owner };
            s_Coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => which(c)).ToList())
            {
                co.m_Done = true;
                s_Coroutines.Remove(co);
            }
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_Done) return;
            if (!more)
            {
                co.m_Done = true;
                s_Coroutines.Remove(co);
                foreach (Coroutine waiter in s_Coroutines.Where(c => c.m_Wait == co).ToList()) Resume(waiter);
                return;
            }
            object w = co.m_Routine.Current;
            if (w is IEnumerator nested && !(w is CustomYieldInstruction))
                w = StartCoroutine(nested, co.m_Owner);
            co.m_Wait = w;
            co.m_Frame = Time.frameCount;
            if (w is WaitForSeconds ws) co.m_Until = Time.time + ws.m_Seconds;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame; // once a frame, at its end
            if (endOfFrame) return false;
            if (w is Coroutine child) return child.m_Done && co.m_Frame < Time.frameCount;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= co.m_Until;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return co.m_Frame < Time.frameCount;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
                if (!co.m_Done && s_Coroutines.Contains(co) && Ready(co, endOfFrame)) Resume(co);
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToList())
            {
                if (!s_Invokes.Contains(e) || Time.time + 1e-4f < e.Time) continue;
                if (e.Repeat > 0) e.Time += e.Repeat; else s_Invokes.Remove(e);
                if (e.Target) Call(e.Target, e.Method, null, false);
                else s_Invokes.Remove(e);
            }
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroyQueue()
        {
            foreach (var e in s_DestroyQueue.ToList())
                if (Time.time + 1e-4f >= e.Value) { s_DestroyQueue.Remove(e); DestroyNow(e.Key); }
        }

        /// <summary>
        /// A Transform passed on its own reaches the last branch and is only marked destroyed,
        /// while Unity refuses with an error and leaves it in place.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                bool was = go.IsLive;
                List<GameObject> tree = go.Subtree(true).ToList();
                if (was) foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) Sleep(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy", null, false);
                        StopCoroutines(co => co.m_Owner == c);
                        s_Invokes.RemoveAll(i => i.Target == c);
                        c.m_Destroyed = true;
                    }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                foreach (GameObject g in tree) { g.m_Destroyed = true; s_Objects.Remove(g); }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                Sleep(c);
                if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy", null, false);
                StopCoroutines(co => co.m_Owner == c);
                s_Invokes.RemoveAll(i => i.Target == c);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- levels and quit

        internal static void LoadLevel(string name) { s_PendingLevel = name; }

        static void LoadLevelNow()
        {
            string name = s_PendingLevel;
            s_PendingLevel = null;
            foreach (GameObject go in s_Objects.Where(g => g.transform.m_Parent == null && !g.m_IsAsset).ToList())
                DestroyNow(go);
            Application.loadedLevelName = name;
            if (s_Levels.TryGetValue(name, out Action build)) build();
            else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours(false)) Call(mb, "OnApplicationQuit", null, false);
            HasQuit = true;
        }
    }
}

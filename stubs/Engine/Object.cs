// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour. A plain engine with no rendering that keeps the hierarchy, the components and
// Unity's "destroyed object equals null" rule; EngineHost runs the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int s_NextId;
        internal int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other == null ? !Alive(this) : other is Object o && this == o; }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0f) { EngineHost.Destroy(obj, t); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so assets are destroyed like any object; Unity refuses
        /// to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { EngineHost.DestroyNow(obj); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.s_Objects.ToArray())
            {
                if (!go.IsLive) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_Building;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) if (GetComponent(t) == null) AddComponent(t);
        }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) Attach(new Transform());
            EngineHost.s_Objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool IsAssetOrBuilding
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.m_IsAsset || t.gameObject.m_Building) return true;
                return false;
            }
        }
        // In the scene, active and not destroyed: its components get the life cycle.
        internal bool IsLive { get { return !m_Destroyed && activeInHierarchy && !IsAssetOrBuilding; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            EngineHost.LiveChanged(this, was);
        }

        /// <summary>
        /// A tag that is not defined just gives false here; Unity reports an error for an undefined
        /// tag.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(RectTransform)))
                return transform is RectTransform rt ? rt : transform.ReplaceWithRect();
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(c, type, 0);
            Attach(c);
            if (IsLive) EngineHost.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        IEnumerable<Component> Live { get { return m_Components.Where(c => !c.m_Destroyed); } }
        public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return Live.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.m_Children.ToArray())
                foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = activeInHierarchy && m_Components.OfType<MonoBehaviour>().ToArray()
                .Select(mb => EngineHost.Call(mb, methodName, value, value != null)).ToArray().Any(b => b);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour mb in t.gameObject.m_Components.OfType<MonoBehaviour>().ToArray())
                        received |= EngineHost.Call(mb, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only a whole name matches here; Unity also reads a name that holds '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineHost.s_Objects.FirstOrDefault(g => g.IsLive && g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) { return m_GameObject.tag == t; }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // On an inactive object this stub hands back a Coroutine that is already done, while
            // Unity logs the same error and returns null.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return new Coroutine { m_Done = true };
            }
            return EngineHost.StartCoroutine(routine, this);
        }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(c => c.m_Owner == this && c.m_Routine == routine); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(c => c.m_Owner == this); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke() { EngineHost.s_Invokes.RemoveAll(i => i.Target == this); }
        public void CancelInvoke(string methodName) { EngineHost.s_Invokes.RemoveAll(i => i.Target == this && i.Method == methodName); }
    }
}

// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject with its children and
// components. Fields copy over as Unity serializes them (public or [SerializeField], not
// [NonSerialized]), and references to objects inside the copied hierarchy point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any object that is neither a GameObject nor a Component is copied with
                // MemberwiseClone, so lists, arrays and serializable class instances in its fields
                // stay shared with the original. Unity's Instantiate copies the serialized data of
                // such an object, a ScriptableObject for example, into new instances.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_Id = new Object().m_Id;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CreateTree(source, map);
            root.name = source.name + "(Clone)";
            root.m_Building = true;
            foreach (var pair in map.ToList()) CopyObject(pair.Key, pair.Value, map);
            root.m_Building = false;
            EngineHost.LiveChanged(root, false);
            return map[original];
        }

        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer, m_Building = true };
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cg = CreateTree(child.gameObject, map);
                cg.m_Building = false;
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        static void CopyObject(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st) { st.CopyTo((Transform)dst); return; }
            if (!(src is Component)) return;
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            CopyFields(src, dst, src.GetType(), map, 0);
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Serialized(f)) continue;
                    object v = f.GetValue(src);
                    if (!engineType && !SerializableType(f.FieldType)) continue;
                    f.SetValue(dst, CloneValue(v, map, depth));
                }
            }
        }

        // What Unity's serializer gives a new component: "" for strings, empty arrays and lists, and
        // instances of serializable classes and events, where the field initializers left null.
        internal static void InitSerialized(object o, Type type, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(o) != null || !Serialized(f) || !SerializableType(ft) || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(o, string.Empty);
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!ft.IsValueType && !ft.IsAbstract && depth < 7)
                    {
                        object n = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                        InitSerialized(n, ft, depth + 1);
                        f.SetValue(o, n);
                    }
                }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool SerializableType(Type t)
        {
            // The recursion also accepts nested collections such as int[][], int[,] and
            // List<List<int>>, which Unity's serializer skips.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
            // Any other type marked [Serializable] counts here, including framework collections
            // such as Dictionary<,>, which Unity does not serialize.
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is UnityEventBase ev) return ev.CloneWith(x => x is Object xo && map.TryGetValue(xo, out Object m2) ? m2 : x);
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CloneValue(item, map, depth));
                return list;
            }
            // A struct is returned as one value, so object references inside it are not remapped
            // into the copy. Unity serializes [Serializable] structs field by field and remaps
            // those references.
            if (t.IsValueType) return v;
            if (t.Assembly == typeof(Object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (depth > 7) return null;
            object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
    }
}

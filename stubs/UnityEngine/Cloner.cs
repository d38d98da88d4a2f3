// Stand-in for the Unity engine (headless player): Object.Instantiate, a copy of a whole hierarchy
// whose references into the original point into the copy.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject copy = null;
            HeadlessPlayer.Build(() =>
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            });
            HeadlessPlayer.Activate(new List<GameObject> { copy });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag };
            map[source] = go;
            if (!source.activeSelf) go.SetActive(false);
            Transform t = go.transform;
            t.Attach(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                HeadlessPlayer.AddComponentTo(go, n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        // Script fields are copied as Unity serializes them (public or [SerializeField]); the engine's
        // own components copy all their state. References into the original are redirected.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) { ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta; return; }
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) break;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public field marked [NonSerialized] is still copied here, while Unity's
                    // Instantiate leaves such a field at the value the new instance starts with.
                    if (!engine && script && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = value as Array;
            if (a != null)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            UnityEvent e = value as UnityEvent;
            if (e != null)
            {
                UnityEvent copy = (UnityEvent)Activator.CreateInstance(e.GetType());
                foreach (UnityAction call in e.listeners)
                {
                    Object target = call.Target as Object, m;
                    // Every listener in listeners is copied, and one whose target is in the copied
                    // hierarchy is bound to that target's counterpart. Unity's Instantiate carries
                    // over only persistent listeners, not those added at run time by AddListener.
                    copy.AddListener(target != null && map.TryGetValue(target, out m) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, call.Method) : call);
                }
                return copy;
            }
            // Any other value, such as a List or an instance of a serializable class, is shared by
            // reference between the original and the copy here. Unity instead gives the clone its
            // own copy.
            return value;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}

// Stand-in for the Unity engine (headless player): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        // A destroyed object compares equal to null and tests false, as in Unity.
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Unity's ToString adds the type in brackets after the name, but this stub gives the bare
        /// name.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        // The object goes at the end of the frame; OnDestroy is called then.
        public static void Destroy(Object obj) { if (!IsNull(obj)) HeadlessPlayer.destroyQueue.Add(obj); }
        // The same, t seconds of game time later.
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) HeadlessPlayer.laterDestroys.Add(Tuple.Create(obj, HeadlessPlayer.time + t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity only keeps root objects, and warns when given a child. This stub marks the
            // child's root instead, so the whole hierarchy survives the scene change.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset;
        bool _activeSelf = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = HeadlessPlayer.buildingAsset;
            // A RectTransform is always added as components[0], which the transform getter relies
            // on. Unity gives a new GameObject a plain Transform, so a RectTransform cast succeeds
            // here where it would fail in Unity.
            HeadlessPlayer.AddComponentTo(this, new RectTransform());
            if (!isAsset) HeadlessPlayer.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) HeadlessPlayer.ActivationChanged(this, !was);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T && !c.destroyed) return c as T;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            // This checks the object's own components even when it is inactive. Unity returns a
            // component only from an active GameObject, so an inactive caller gets null there.
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            HeadlessPlayer.AddComponentTo(this, c);
            HeadlessPlayer.ComponentAdded(c);
            return c;
        }

        public void SendMessage(string methodName) { HeadlessPlayer.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { HeadlessPlayer.SendMessage(this, methodName, value, true); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { HeadlessPlayer.SendMessage(this, methodName, value, value != null, options == SendMessageOptions.RequireReceiver); }

        // Searches active objects only; a name with '/' is a path of children, as in Unity.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in HeadlessPlayer.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                int i = path.Length - 2;
                while (i >= 0 && t.parent != null && t.parent.name == path[i]) { t = t.parent; i--; }
                if (i < 0) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in HeadlessPlayer.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public new string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && owner != null && owner.activeInHierarchy && mb.awoken)
                    HeadlessPlayer.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && owner != null && owner.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Transform parent { get { return parentT; } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 lossyScale { get { return parentT == null ? _localScale : Vector3.Scale(parentT.lossyScale, _localScale); } }

        public Vector3 position
        {
            get { return parentT == null ? _localPosition : parentT.TransformPoint(_localPosition); }
            set { _localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? _localRotation : parentT.rotation * _localRotation; }
            set { _localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        // Keeps the world position, rotation and scale, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            // Nothing stops newParent from being this transform or one of its descendants, which
            // Unity refuses. Here such a call would make a loop that root and lossyScale then
            // recurse around without end.
            Attach(newParent);
            if (newParent != null)
            {
                Vector3 ps = newParent.lossyScale;
                scale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            _localScale = scale;
            rotation = rot;
            position = pos;
            if (was != gameObject.activeInHierarchy) HeadlessPlayer.ActivationChanged(gameObject, !was);
        }

        internal void Attach(Transform newParent)
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public void SetAsLastSibling()
        {
            // A root transform is left in place here, while Unity moves it to the end of the
            // scene's root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred on the transform, as if the pivot were (0.5, 0.5), while
        /// Unity offsets it by the pivot. A sizeDelta of (100, 60) gives x = -50, y = -30 here.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}

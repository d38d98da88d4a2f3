/*
 * Builds scene objects in code the way the editor would lay them out. Go makes a positioned
 * GameObject that can start inactive, and the other helpers add components on top of it: sprite,
 * collider, button, animator, particles and DynamicAsset. Parts uses reflection to fill a
 * character script's GameObject, SpriteRenderer and DynamicAsset fields, one child per field.
 * Asset is the shared step that makes sure a picture renderer exists before a DynamicAsset is
 * added.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Small helpers the scene builders use to make objects as the editor would.</summary>
    public static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            // The object is parented before it is positioned, so x and y are local to the parent;
            // with no parent they are world coordinates.
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

        public static GameObject Camera(float x = 0, float y = 0)
        {
            GameObject go = Go("Main Camera", null, x, y);
            // Go leaves z at 0, so the camera is moved to z −10, which puts it 10 units in front
            // of the z 0 plane that Go places objects on.
            go.transform.position = new Vector3(x, y, -10);
            go.tag = "MainCamera";
            go.Add<Camera>();
            return go;
        }

        public static GameObject Sprite(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            GameObject go = Go(name, parent, x, y, active);
            go.Add<SpriteRenderer>();
            return go;
        }

        public static BoxCollider2D Box(this GameObject go, float w = 1, float h = 1)
        {
            BoxCollider2D box = go.Add<BoxCollider2D>();
            box.size = new Vector2(w, h);
            return box;
        }

        /// <summary>A button of the game's own kind: it squashes, then calls back.</summary>
        public static GameObject Button(string name, Transform parent, float x, float y, UnityAction onClick, bool active = true)
        {
            GameObject go = Go(name, parent, x, y, active);
            go.Add<Image>();
            go.Add<UIButton>().onClick.AddListener(onClick);
            return go;
        }

        public static Animator Animator(string name, Transform parent = null, float x = 0, float y = 0)
        {
            return Sprite(name, parent, x, y).Add<Animator>();
        }

        public static ParticleSystem Particles(string name, Transform parent = null)
        {
            return Go(name, parent).Add<ParticleSystem>();
        }

        /// <summary>A chat bubble: children 0 and 1 are its two tails, child 2 its Text.</summary>
        public static GameObject ChatBar(string name, Transform parent, float x = 0, float y = 0)
        {
            // The bar is built inactive, and the two tails and the text are created in this order,
            // so their sibling indices are the 0, 1 and 2 named above.
            GameObject bar = Sprite(name, parent, x, y, false);
            Sprite("tailLeft", bar.transform);
            Sprite("tailRight", bar.transform);
            Go("text", bar.transform).Add<Text>();
            return bar;
        }

        /// <summary>A character's parts: every GameObject, SpriteRenderer and DynamicAsset field holds a child of
        /// that name. The character's own pieces show; the swappable pictures and the hidden ones start off.</summary>
        public static void Parts(MonoBehaviour c, params string[] hidden)
        {
            foreach (FieldInfo f in c.GetType().GetFields())
            {
                Type t = f.FieldType;
                if (t != typeof(GameObject) && t != typeof(SpriteRenderer) && t != typeof(DynamicAsset)) continue;
                // DynamicAsset fields always start inactive. GameObject and SpriteRenderer fields
                // start active unless their field name is passed in hidden; for example, Parts(c,
                // "hat") leaves a GameObject field named hat switched off.
                bool shown = t != typeof(DynamicAsset) && Array.IndexOf(hidden, f.Name) < 0;
                GameObject go = Sprite(f.Name, c.transform, 0, 0, shown);
                // The stored value matches the field's type: the child itself, the SpriteRenderer
                // that Sprite added, or a new DynamicAsset from Asset.
                f.SetValue(c, t == typeof(GameObject) ? go : t == typeof(SpriteRenderer) ? (object)go.GetComponent<SpriteRenderer>() : go.Asset());
            }
        }

        public static DynamicAsset Asset(this GameObject go, string url = null)
        {
            // A SpriteRenderer is added only when the object has neither a SpriteRenderer nor an
            // Image, so calling Asset on a Kit.Sprite or on a UI object reuses the renderer it
            // already has.
            if (go.GetComponent<SpriteRenderer>() == null && go.GetComponent<Image>() == null) go.Add<SpriteRenderer>();
            DynamicAsset asset = go.Add<DynamicAsset>();
            // A null url leaves the component's own url value untouched.
            if (url != null) asset.url = url;
            return asset;
        }
    }
}

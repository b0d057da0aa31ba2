// Stand-in for the Unity engine, written for Play2StayRunner: GameObject, Transform and RectTransform (hierarchy and poses).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true, keep, isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objName = name;
            tf = new Transform { go = this };
            components.Add(tf);
            EngineHost.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tf; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !isAsset && !destroyed && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            if (type == typeof(RectTransform)) return tf is RectTransform ? tf : tf.BecomeRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.behaviours.Add(mb);
                EngineHost.Refresh(mb);
            }
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // A name, or a path "a/b/c" matched against the names of the object and its parents; active objects only.
        // A name may carry the index the host's paths give a sibling after the first of its name: "Item[1]".
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.tf;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && (t.go.objName == parts[i] || EngineHost.PathName(t) == parts[i])) { t = t.parentTf; i--; }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        internal Vector3 lossyScale { get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); } }

        public Vector3 position
        {
            get { return parentTf == null ? localPos : parentTf.position + parentTf.rotation * Vector3.Scale(parentTf.lossyScale, localPos); }
            set { localPos = parentTf == null ? value : Vector3.Scale(Inverse(parentTf.lossyScale), Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position)); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
            set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        private static Vector3 Inverse(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

        public Vector3 right { get { return rotation * Vector3.right; } }

        internal Transform root { get { return parentTf == null ? this : parentTf.root; } }

        public Transform parent { get { return parentTf; } set { SetParent(value); } }

        // Keeps the world pose, appends as the last child.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(newParent);
            position = p;
            rotation = r;
            localScl = parentTf == null ? s : Vector3.Scale(s, Inverse(parentTf.lossyScale));
        }

        internal void Attach(Transform newParent)
        {
            if (parentTf != null) parentTf.children.Remove(this);
            parentTf = newParent;
            if (newParent != null) newParent.children.Add(this);
            EngineHost.RefreshTree(go);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.objName == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// For a transform without a parent this does nothing in this stub, unlike Unity, which
        /// moves a root object among the scene's root objects; the same holds for SetAsLastSibling.
        /// </summary>
        public void SetAsFirstSibling() { if (parentTf != null) { parentTf.children.Remove(this); parentTf.children.Insert(0, this); } }
        public void SetAsLastSibling() { if (parentTf != null) { parentTf.children.Remove(this); parentTf.children.Add(this); } }
        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal Transform BecomeRect()
        {
            RectTransform rt = new RectTransform { go = go, parentTf = parentTf, children = children, localPos = localPos, localRot = localRot, localScl = localScl };
            if (parentTf != null) parentTf.children[parentTf.children.IndexOf(this)] = rt;
            foreach (Transform c in children) c.parentTf = rt;
            go.components[go.components.IndexOf(this)] = rt;
            go.tf = rt;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred on the pivot point because this stub has no pivot, unlike
        /// Unity, whose rect is offset by the RectTransform's pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}

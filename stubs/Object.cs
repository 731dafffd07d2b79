// Stand-in for the Unity engine: objects, game objects, components and transforms. A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each transform stores local values and rebuilds its world position, scale and angles from
    /// its parents on every read; a parent's rotation turns its children only about the z axis
    /// here, unlike Unity, which also applies x and y rotations.
    /// </summary>
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool isDestroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// Only game objects can be copied: passing a component throws InvalidCastException, unlike
        /// Unity, which copies the component's whole game object and returns the matching component
        /// of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)original);

        public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);

        public static void DontDestroyOnLoad(Object target) { }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed;
            bool bNull = b is null || b.isDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.m_GameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
            {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();

        /// <summary>Engine hooks: the object has just become active in the hierarchy, or stopped being so.</summary>
        internal virtual void OnActivated() { }
        internal virtual void OnDeactivated() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Position, scale and z rotation, kept local to the parent; world values are worked out from
    /// the parents.
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 localEulerAngles;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public int childCount => children.Count;

        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null) return localScale;
                Vector3 p = m_Parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 eulerAngles
        {
            // Angles are summed without wrapping, so a local z of -90 reads back as -90, where
            // Unity reports 270, and parent and child angles of 200 give 400, not 40.
            get => m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles;
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 r = RotateZ(new Vector3(local.x * s.x, local.y * s.y, local.z * s.z), eulerAngles.z);
            return position + r;
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 r = RotateZ(world - position, -eulerAngles.z);
            return new Vector3(r.x / s.x, r.y / s.y, r.z / s.z);
        }

        static Vector3 RotateZ(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldAngles = eulerAngles;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
            Vector3 p = newParent == null ? new Vector3(1f, 1f, 1f) : newParent.lossyScale;
            localScale = new Vector3(worldScale.x / p.x, worldScale.y / p.y, worldScale.z / p.z);
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        public Transform GetChild(int index) => children[index];

        public void SetAsFirstSibling()
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(0, this);
        }

        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
    }

    /// <summary>
    /// A transform with a rectangle. There is no layout pass: anchors, pivot and sizes are kept as
    /// set, and the corners come from the position, the size and the pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += new Vector2(offset.x * (1f - pivot.x), offset.y * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y));
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += new Vector2(offset.x * pivot.x, offset.y * pivot.y);
            }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // The size comes only from sizeDelta and rotation is ignored; in Unity, a rectangle
            // whose anchors are apart also grows by the anchors' share of the parent's size, and a
            // rotated rectangle has turned corners.
            Vector3 s = lossyScale;
            Vector3 p = position;
            float left = p.x - sizeDelta.x * pivot.x * s.x;
            float right = p.x + sizeDelta.x * (1f - pivot.x) * s.x;
            float bottom = p.y - sizeDelta.y * pivot.y * s.y;
            float top = p.y + sizeDelta.y * (1f - pivot.y) * s.y;
            fourCornersArray[0] = new Vector3(left, bottom, p.z);
            fourCornersArray[1] = new Vector3(left, top, p.z);
            fourCornersArray[2] = new Vector3(right, top, p.z);
            fourCornersArray[3] = new Vector3(right, bottom, p.z);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is ignored, so adding a script adds nothing else, unlike Unity, which
        /// adds the required component when it is missing.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

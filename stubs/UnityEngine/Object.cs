// A stand-in for the Unity engine: Object with Unity's null semantics, GameObject and its
// components, and the Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    public class Object
    {
        internal bool m_Destroyed;

        private string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && m_Destroyed); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (o)
            {
                PlayerLoop.QueueDestroy(o);
            }
        }

        public static void DestroyImmediate(Object o)
        {
            if (o)
            {
                PlayerLoop.DestroyNow(o);
            }
        }

        /// <summary>Copies a GameObject with its children and components; other objects are copied plainly.</summary>
        public static Object Instantiate(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            if (go != null)
            {
                return GameObject.Clone(go);
            }
            Component c = original as Component;
            if (c != null)
            {
                GameObject copy = GameObject.Clone(c.gameObject);
                return copy.GetComponent(c.GetType());
            }
            Object o = (Object)original.MemberwiseClone();
            o.name = original.name + "(Clone)";
            return o;
        }

        /// <summary>The live objects of a type in the scene (components, or game objects).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Components on inactive objects are returned too, since only destroyed objects are
            // skipped, whereas Unity's FindObjectsOfType leaves out inactive objects.
            foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
            {
                if (!go)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (c && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        internal virtual void OnDestroyed()
        {
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }

        internal Component CloneFor(GameObject owner)
        {
            // MemberwiseClone copies every field, private and non-serialized ones included, and
            // arrays or lists end up shared with the original; Unity's Instantiate carries over
            // only serialized fields, gives the copy its own arrays, and leaves other fields at
            // their defaults.
            Component c = (Component)MemberwiseClone();
            c.m_GameObject = owner;
            c.m_Destroyed = false;
            return c;
        }

        /// <summary>Called on a copy made by Instantiate, once its references are remapped.</summary>
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_Active = true;

        /// <summary>A prefab loaded from Resources: not in the scene, never updated.</summary>
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            tag = "Untagged";
            m_IsAsset = isAsset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!isAsset)
            {
                PlayerLoop.s_Objects.Add(this);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        /// <summary>This object's own flag, as in Unity 3.5: the children keep theirs.</summary>
        public bool active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        /// <summary>
        /// Any layer number is stored here, while Unity logs an error for layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset)
            {
                PlayerLoop.Register(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (c && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c && c is T)
                {
                    found.Add((T)c);
                }
            }
            return found.ToArray();
        }

        /// <summary>This object's components and its children's, depth first.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            CollectInChildren(this, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> found) where T : Component
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children)
            {
                CollectInChildren(child.gameObject, found);
            }
        }

        /// <summary>Calls the named method on every component that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // If no component has the method, nothing happens here; by default Unity logs an error
            // saying the message had no receiver.
            foreach (Component c in m_Components.ToArray())
            {
                if (!c)
                {
                    continue;
                }
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
        }

        /// <summary>
        /// An active scene object by name, or by path when the name has a '/' (a leading '/' starts
        /// at the roots).
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in PlayerLoop.s_Objects)
            {
                if (!go || !go.m_Active || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || (parts.Length == 1 ? go.transform.parent == null : t.parent == null)))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Copies the object, its children and their components into the scene.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c != null && !(c is Transform))
                {
                    Remap(c, map);
                }
            }
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c != null && !(c is Transform))
                {
                    PlayerLoop.Register(c);
                }
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.m_Active = original.m_Active;
            copy.layer = original.layer;
            copy.tag = original.tag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            Transform t = copy.transform;
            t.m_LocalPosition = original.transform.m_LocalPosition;
            t.m_LocalRotation = original.transform.m_LocalRotation;
            t.m_LocalScale = original.transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else
            {
                t.m_LocalPosition = original.transform.position;
                t.m_LocalRotation = original.transform.rotation;
            }
            foreach (Component c in original.m_Components)
            {
                if (c is Transform || !c)
                {
                    continue;
                }
                Component cc = c.CloneFor(copy);
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.m_Children)
            {
                CopyTree(child.gameObject, t, map);
            }
            return copy;
        }

        /// <summary>Points the copy's references into the original tree at their copies, as Unity does.</summary>
        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Object value = f.GetValue(c) as Object;
                    Object mapped;
                    if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                }
            }
            c.OnCloned();
        }

        internal override void OnDestroyed()
        {
            PlayerLoop.s_Objects.Remove(this);
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }

            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // The current right axis guides the new rotation here, while Unity sets the rotation
            // that carries world up onto the value, so the two can end up turned differently about
            // the new up axis.
            set { rotation = Quaternion.LookRotation(Vector3.Cross(right, value), value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                // Only the world position and rotation are restored after reparenting, and the
                // local scale stays as it was, whereas Unity also changes the local scale so that
                // the world scale holds as far as it can.
                Vector3 p = position;
                Quaternion r = rotation;
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (value != null)
                {
                    value.m_Children.Add(this);
                }
                position = p;
                rotation = r;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.gameObject.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_Children.ToArray())
            {
                c.parent = null;
            }
        }

        /// <summary>Turns about an axis of the object's own frame.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
    }
}

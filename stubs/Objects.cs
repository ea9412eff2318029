// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain C# run by Engine, not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Equals compares references only, so a destroyed object does not Equal null here, unlike
        /// Unity, where Equals follows the same null rule as ==.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the type in parentheses, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static Object FindObjectOfType(Type type) { return Engine.Find(type); }

        public static void Destroy(Object o)
        {
            if (o != null) Engine.destroyQueue.Add(o);
        }

        public static void DestroyObject(Object o) { Destroy(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation, parent);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        internal long order;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only sets the flag, so no OnEnable or OnDisable runs during this call, unlike Unity,
        /// which calls them as soon as the activity changes.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Added(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }

        public static GameObject Find(string name) { return Engine.FindByPath(name); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls no OnEnable or OnDisable, while Unity's enabled is a
        /// property that does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method != null); }
        public void CancelInvoke(string methodName) { Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName); }
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }

        // Lifecycle methods and invoked methods are found by name, whatever their access.
        internal void Call(string method)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            // Only world position and rotation are kept. localScale stays as it was, so the world
            // scale changes under a scaled parent, while Unity also adjusts the local scale to
            // keep it.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        internal Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        Vector3 lossyScale { get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform is null) localPosition = value;
                else
                {
                    Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                    Vector3 s = parentTransform.lossyScale;
                    localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
                }
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.parent = null;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}

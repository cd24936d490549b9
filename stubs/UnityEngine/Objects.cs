// Stand-in for the Unity engine (UnityEngine): its objects, components and the components the scripts use.
// A plain stand-in that lets the project's code run: no renderer, physics or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity objects: Instantiate clones a GameObject tree with its components and
    /// serialized fields, pointing references at the copies; a GameObject holds components and a
    /// Transform with parent, children and local position, and PlayerLoop sends the lifecycle
    /// messages.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (bool)a == (bool)b && (!a || ReferenceEquals(a, b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        /// <summary>Copies the original's whole object with its components, children and serialized fields;
        /// references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, throws here, while Unity copies it.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, copies);
            foreach (var pair in copies)
                if (pair.Key is Component from)
                    CopyFields(from, pair.Value, copies);
            copy.name = source.name + "(Clone)";
            // worldPositionStays is ignored: the copy keeps its local position, whereas Unity with
            // true keeps its world position.
            copy.transform.Attach(parent);
            PlayerLoop.Refresh(copy);
            return (T)copies[original];
        }

        /// <summary>
        /// Destroys at once, so the object reads as null right after the call; Unity waits until
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) => PlayerLoop.Destroy(obj);

        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.Active().OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { live = false };
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            foreach (Component c in source.components)
                copies[c] = c is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copies).transform.Attach(copy.transform);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), copies));
        }

        static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return copies.TryGetValue(o, out Object copy) ? copy : o;
                case string or ValueType: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, copies));
                    return newList;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute))) return value;
            object newValue = Activator.CreateInstance(value.GetType());
            CopyFields(value, newValue, copies);
            return newValue;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Whether the components were last told that the object is active.</summary>
        internal bool live = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            transform.Attach(null);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            PlayerLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            if (live) PlayerLoop.Enable(component);
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 position => parent is null ? localPosition : parent.position + localPosition;
        /// <summary>
        /// Always world z, as this stub has no rotation; Unity's follows the rotation.
        /// </summary>
        public Vector3 forward => Vector3.forward;

        /// <summary>
        /// Adds the position only; Unity also applies rotation and scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + point;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Attach(newParent);
            if (worldPositionStays) localPosition = world - (newParent is null ? Vector3.zero : newParent.position);
            PlayerLoop.Refresh(gameObject);
        }

        /// <summary>The list that holds this transform: its parent's children, or the scene's roots.</summary>
        internal List<Transform> siblings => parent is null ? PlayerLoop.roots : parent.children;

        public void SetAsLastSibling()
        {
            siblings.Remove(this);
            siblings.Add(this);
        }

        internal void Attach(Transform newParent)
        {
            siblings.Remove(this);
            parent = newParent;
            siblings.Add(this);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        float pixelsPerUnit => Screen.height / 2f / orthographicSize;

        /// <summary>
        /// Treats every camera as orthographic and facing z; Unity uses the camera's own
        /// projection, perspective by default.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            Vector3 offset = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0) * (1 / pixelsPerUnit);
            return new Ray(transform.position + offset, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 worldPoint)
        {
            Vector3 offset = worldPoint - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

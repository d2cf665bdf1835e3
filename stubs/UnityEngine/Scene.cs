// Stand-in for the Unity engine: the scene, its objects and components, and the frame loop.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SelectionBaseAttribute : System.Attribute
    {
    }

    public class Object
    {
        /// <summary>
        /// The live objects, children included, from their creation until Destroy.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => scene.SelectMany(o => o.components).OfType<T>().ToArray();

        /// <summary>
        /// Clones the component's object, with its components and children, into the scene and
        /// returns the clone's component of that type.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            GameObject clone = Clone(original.gameObject, null);
            return (T)clone.components[original.gameObject.components.IndexOf(original)];
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name) { layer = original.layer };
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                    behaviour.started = false;
                clone.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, clone.transform);
            return clone;
        }

        /// <summary>
        /// Calls OnDestroy and takes a game object and its children out of the scene. Assets, such
        /// as meshes and materials, hold nothing here that needs freeing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                Remove(gameObject);
            }
        }

        static void Remove(GameObject obj)
        {
            foreach (Transform child in obj.transform.children)
                Remove(child.gameObject);
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                Engine.Send(behaviour, "OnDestroy");
            scene.Remove(obj);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>
    /// Position and rotation, kept relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
    }

    /// <summary>
    /// The engine's frame loop over the scene.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The engine's default physics step, in seconds.
        /// </summary>
        const float FixedDeltaTime = 0.02f;
        static double physicsTime;

        /// <summary>
        /// Advances one frame: Start on behaviours that have not started; then, for each physics
        /// step of 0.02 s that the frame's time completes, FixedUpdate on all and the step; then
        /// Update and LateUpdate on all.
        /// </summary>
        public static void Step(float deltaTime)
        {
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // Within FixedUpdate, Time.deltaTime is the physics step, as in the engine.
            Time.deltaTime = FixedDeltaTime;
            for (physicsTime += deltaTime; physicsTime >= FixedDeltaTime; physicsTime -= FixedDeltaTime)
            {
                foreach (MonoBehaviour behaviour in behaviours)
                    Send(behaviour, "FixedUpdate");
                foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                    body.Step(FixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "Update");
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "LateUpdate");
        }

        /// <summary>
        /// Empties the scene, as loading a new one would.
        /// </summary>
        public static void Clear() => Object.scene.Clear();

        /// <summary>
        /// Calls the message method, private as the scripts write it, on a behaviour still in the scene.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            if (Object.scene.Contains(behaviour.gameObject))
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

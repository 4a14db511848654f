// Stand-in for the Unity engine's core (UnityEngine): tracked objects, game objects and their
// components, messages called by reflection, frames and coroutines, and the few engine services
// the plug-in calls. Not the engine: a plain model that lets the plug-in's code run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public Object()
        {
            Engine.live.Add(this);
        }

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        /// <summary>
        /// Two distinct destroyed objects compare equal here; Unity compares two non-null
        /// references by identity even when both are destroyed.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // The copy stays in the active scene even when its parent is in another scene; Unity
            // puts it in the parent's scene.
            return Engine.Clone(original, t => t.SetParent(parent, worldPositionStays));
        }

        /// <summary>Takes effect at the end of the current frame; until then the object is alive.</summary>
        public static void Destroy(Object obj)
        {
            Engine.pendingDestroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child target is moved here together with its subtree; Unity accepts only root
            // objects or their components, and otherwise just logs a warning.
            GameObject root = target as GameObject ?? ((Component)target).gameObject;
            foreach (Transform t in root.transform.Tree())
            {
                t.gameObject.scene = SceneManager.dontDestroyOnLoad;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        public int layer;

        public GameObject(string name = "New Game Object") : this(name, SceneManager.GetActiveScene())
        {
        }

        private GameObject(string name, Scene scene)
        {
            this.name = name;
            this.scene = scene;
            transform = (Transform)Attach(new Transform());
        }

        /// <summary>Stub-only: a prefab belongs to no scene and gets no messages.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, default);

        public Scene scene { get; internal set; }

        public Transform transform { get; }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too; Unity's default skips components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Attach(new T());
            Engine.Wake(component);
            return component;
        }

        /// <summary>
        /// Deactivating sends no OnDisable, and activating wakes only this object's own components,
        /// not its children's; Unity does both across the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeSelf;
            activeSelf = value;
            if (value && !wasActive)
            {
                components.ToList().ForEach(Engine.Wake);
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal bool awoken, startQueued;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// The routine is not tied to this component and keeps running after its object is
        /// deactivated or destroyed; Unity stops it there, and returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(routine);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        /// <summary>
        /// Positions are kept in world space, so moving a parent leaves its children in place,
        /// whereas in Unity they follow it.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward
        {
            get => rotation * new Vector3(0f, 0f, 1f);
            set => rotation = Quaternion.LookRotation(value);
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        /// <summary>Positions are kept in world space, so worldPositionStays changes nothing.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down => new Vector3(0f, -1f, 0f);

        public Vector3 normalized
        {
            get
            {
                float magnitude = (float)Math.Sqrt(x * x + y * y + z * z);
                return magnitude > 1E-05f ? this * (1f / magnitude) : default;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>The rotation that turns forward (0, 0, 1) to the direction, with no roll.</summary>
        internal static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            double yaw = Math.Atan2(f.x, f.z) / 2, pitch = -Math.Asin(f.y) / 2;
            return new Quaternion((float)(Math.Cos(yaw) * Math.Sin(pitch)), (float)(Math.Sin(yaw) * Math.Cos(pitch)),
                (float)(-Math.Sin(yaw) * Math.Sin(pitch)), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The world's only collider is flat ground at y = 0.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            float distance = d.y < 0f ? origin.y / -d.y : -1f;
            hitInfo = new RaycastHit { point = origin + d * distance };
            return distance >= 0f && distance <= maxDistance;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.live.OfType<T>().ToArray();
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[1];

        /// <summary>
        /// Hands out the shared element; Unity's material getter first gives the renderer its own
        /// copy.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class ParticleSystem : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>Plays clip; nothing is heard here.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play()
        {
        }
    }

    /// <summary>
    /// Stub-only: the engine's own loop. Tracks live objects, sends messages, and runs a frame
    /// when the host calls Step: pending Starts first, then coroutines, then pending Destroys.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Object> live = new List<Object>();
        private static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        private static List<Component> pendingStarts = new List<Component>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();

        public static void Step()
        {
            List<Component> starts = pendingStarts;
            pendingStarts = new List<Component>();
            foreach (Component component in starts.Where(c => c))
            {
                Send(component, "Start");
            }
            foreach (IEnumerator routine in coroutines.ToList())
            {
                // Only WaitUntil holds a routine back; any other yielded value resumes it on the
                // next frame, whatever it asks for, unlike Unity.
                if (!(routine.Current is WaitUntil wait) || wait.predicate())
                {
                    Advance(routine);
                }
            }
            pendingDestroys.ToList().ForEach(Destroy);
            pendingDestroys.Clear();
        }

        internal static void Run(IEnumerator routine)
        {
            coroutines.Add(routine);
            Advance(routine);
        }

        private static void Advance(IEnumerator routine)
        {
            if (!routine.MoveNext())
            {
                coroutines.Remove(routine);
            }
        }

        /// <summary>Awake and OnEnable for a component of an active object of a scene; Start waits for the next frame.</summary>
        internal static void Wake(Component component)
        {
            // Only the object's own flag is checked, so a component under an inactive parent still
            // wakes; Unity wakes only objects active in the hierarchy.
            if (component.gameObject.scene.name == null || !component.gameObject.activeSelf)
            {
                return;
            }
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            Send(component, "OnEnable");
            if (!component.startQueued)
            {
                component.startQueued = true;
                pendingStarts.Add(component);
            }
        }

        /// <summary>Calls a message by name, private too, and logs what it throws, as the engine does.</summary>
        private static void Send(Component component, string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(component, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }

        /// <summary>Copies the whole game object into the active scene, places it, then wakes it.</summary>
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, copies);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }
            place(root.transform);
            // Children follow their root to where it is placed.
            foreach (Transform child in root.transform.Tree().Skip(1))
            {
                child.position = child.position + root.transform.position + source.transform.position * -1f;
            }
            foreach (Transform t in root.transform.Tree().ToList())
            {
                t.gameObject.components.ToList().ForEach(Wake);
            }
            return (T)copies[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, true);
            }
            return copy;
        }

        /// <summary>Copies every field, pointing references inside the copied object at their copies.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    // Every field is copied, private and unserialized ones too, and lists and
                    // arrays are shared with the original; Unity's Instantiate copies only
                    // serialized fields and gives the copy its own lists.
                    field.SetValue(to, value is Object obj && copies.TryGetValue(obj, out Object copy) ? copy : value);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
                gameObject.transform.SetParent(null, true);
                // No OnDisable or OnDestroy message is sent here, unlike Unity.
                gameObject.components.ToList().ForEach(Destroy);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            live.Remove(obj);
        }
    }
}

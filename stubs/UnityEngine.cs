// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): plain objects, transforms,
// vector math and box physics, only as far as the scripts call them. Host plays the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.dead;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = Copy(original);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            // The copy holds only the original's components, not its children, and its Transform
            // starts at scale one; Unity clones the whole hierarchy with its scale.
            return Host.Wake(copy);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Host.Wake(copy);
        }

        static GameObject Copy(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.rotation = original.transform.rotation;
            foreach (var c in original.components.Skip(1))
            {
                // MemberwiseClone leaves list and array fields shared between original and copy,
                // where Unity gives the clone its own copies of serialized arrays.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        // Assets (objects in no scene) are left alone, as Unity refuses to destroy them.
        public static void Destroy(Object obj)
        {
            // Destroy acts at once, ignores a component passed to it and sends no OnDisable or
            // OnDestroy; Unity waits until the frame ends, removes a component passed to it and
            // calls both messages.
            if (obj is GameObject g && Host.objects.Remove(g))
            {
                g.dead = true;
                g.components.ForEach(c => c.dead = true);
                g.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            }
        }

        /// <summary>
        /// Only the object's own active flag is checked, so a component under an inactive parent is
        /// still found; Unity skips it.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeSelf).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (Host.loaded)
                Host.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Changing the flag sends no OnEnable or OnDisable, and no Awake on first activation,
        /// unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            // The new script is not woken here, while Unity calls Awake and OnEnable at once on an
            // active object; here scripts wake only through Host.Wake, on scene load or
            // Instantiate.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                // Only turning on sends a message, even for an inactive object; Unity also sends
                // OnDisable on turning off and sends neither while the object is inactive.
                bool turnedOn = value && !_enabled;
                _enabled = value;
                if (turnedOn && this is MonoBehaviour script && Host.objects.Contains(gameObject))
                    Host.Send(script, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent scale is ignored, as localScale never enters position, while Unity scales a
            // child's offset by its parents' scales.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => position += rotation * translation;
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(Dot(this, this));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // Approximate, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => 0;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + (target - current) / distance * maxDistanceDelta;
        }

        // Turns current toward target by at most maxRadiansDelta along the arc between them.
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float a = current.magnitude, b = target.magnitude;
            if (a == 0 || b == 0)
                return current;
            Vector3 from = current / a, to = target / b;
            float angle = (float)Math.Acos(Math.Clamp(Dot(from, to), -1f, 1f));
            float length = a + Math.Clamp(b - a, -maxMagnitudeDelta, maxMagnitudeDelta);
            if (angle <= maxRadiansDelta || Math.Sin(angle) < 1e-6)
                return to * length;
            float t = maxRadiansDelta / angle;
            return (from * (float)Math.Sin((1 - t) * angle) + to * (float)Math.Sin(t * angle)) * (length / (float)Math.Sin(angle));
        }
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

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        const double degrees = 180 / Math.PI;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        // Degrees; turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(Vector3 euler) => Axis(euler.y, Vector3.up) * Axis(euler.x, Vector3.right) * Axis(euler.z, Vector3.forward);

        // The angles Euler takes back; at x = ±90 the whole turn about y goes to y.
        public Vector3 eulerAngles
        {
            get
            {
                double sinX = Math.Clamp(2 * (w * x - y * z), -1, 1);
                float angleX = (float)(Math.Asin(sinX) * degrees);
                if (Math.Abs(sinX) > 0.999999)
                    return new Vector3(angleX, (float)(Math.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) * degrees), 0);
                return new Vector3(angleX, (float)(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * degrees),
                    (float)(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * degrees));
            }
        }

        static Quaternion Axis(float degrees, Vector3 axis)
        {
            double half = degrees * Math.PI / 360;
            Vector3 v = axis * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        // Faces along forward with the up axis kept upright.
        public static Quaternion LookRotation(Vector3 forward)
        {
            float m = forward.magnitude;
            if (m == 0)
                return identity;
            return Euler(new Vector3((float)(-Math.Asin(forward.y / m) * degrees), (float)(Math.Atan2(forward.x, forward.z) * degrees), 0));
        }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 seconds; Unity's deltaTime varies with the frame.
        /// </summary>
        public static readonly float deltaTime = 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Q }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string bundleIdentifier = "";
        public static bool isPlaying { get; internal set; } = true;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            isPlaying = false;
        }

        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Host.objects.Where(g => g.activeSelf && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // No projection: the point lies on the view axis, z ahead of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.forward * position.z;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying becomes true and never turns false, with or without a clip; Unity's is false
        /// without a clip and once playback ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public class Sprite : Object { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    // Each collider is an axis-aligned box around its object's position.
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract Vector3 extents { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 extents => size / 2;
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2;
        public float radius = 0.5f;
        internal override Vector3 extents => new Vector3(radius, height / 2, radius);
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest collider the ray enters ahead of its origin; one the origin lies in is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            foreach (var c in Host.Colliders())
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float a = (c.transform.position[i] - c.extents[i] - origin[i]) / direction[i];
                    float b = (c.transform.position[i] + c.extents[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near >= 0 && near <= far && near <= maxDistance)
                {
                    maxDistance = near;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }

    /// <summary>
    /// The engine's loop: the scene's objects, the host's button and key presses, coroutines and the physics step.
    /// </summary>
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool loaded;
        internal static int pending = -1;
        internal static HashSet<object> down = new HashSet<object>(), next = new HashSet<object>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static int _frames;

        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            contacts.Clear();
            loaded = false;
            pending = -1;
            _frames = 0;
            Time.time = 0;
            Application.isPlaying = true;
        }

        // A button name or a KeyCode, down during the next frame only.
        public static void Press(object buttonOrKey) => next.Add(buttonOrKey);

        public static void Frame()
        {
            if (pending >= 0)
                SceneManagement.SceneManager.LoadScene(pending);
            Time.time = ++_frames * Time.deltaTime;
            down = next;
            next = new HashSet<object>();
            Step();
            foreach (var b in objects.ToList().SelectMany(g => g.GetComponents<MonoBehaviour>()))
            {
                if (b.dead || !b.enabled || !b.gameObject.activeSelf)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                Send(b, "Update");
            }
            foreach (var r in routines.ToList().Where(r => r.due <= Time.time + 0.001f))
            {
                routines.Remove(r);
                if (!r.owner.dead)
                    Resume(r.owner, r.routine);
            }
        }

        // Calls a message by name, private ones included; what it throws is printed and the frame goes on.
        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            try
            {
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static GameObject Wake(GameObject g)
        {
            foreach (var b in g.GetComponents<MonoBehaviour>())
            {
                // Awake and OnEnable reach scripts on inactive objects too; Unity wakes them only
                // once their object becomes active.
                Send(b, "Awake");
                if (b.enabled)
                    Send(b, "OnEnable");
            }
            return g;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime)));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        static bool Live(Collider c) => c.enabled && !c.dead && c.gameObject.activeSelf;

        static bool Overlap(Collider a, Collider b) =>
            Enumerable.Range(0, 3).All(i => Math.Abs(a.transform.position[i] - b.transform.position[i]) < a.extents[i] + b.extents[i]);

        static bool Moving(Rigidbody body) => body != null && !body.isKinematic;

        // Bodies fall and fly until they touch something solid; overlaps that begin, go on or end send their messages to both objects.
        static void Step()
        {
            var colliders = Colliders().ToList();
            foreach (var body in objects.Where(g => g.activeSelf).Select(g => g.GetComponent<Rigidbody>()).Where(Moving).ToList())
            {
                var own = body.GetComponent<Collider>();
                if (own != null && own.enabled && !own.isTrigger && colliders.Any(c => c.gameObject != body.gameObject && !c.isTrigger && Overlap(c, own)))
                {
                    // A body touching any solid collider simply stops, with no bounce or push-out,
                    // unlike Unity's physics, which separates and responds to contacts.
                    body.velocity = Vector3.zero;
                    continue;
                }
                body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
            }
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (a.gameObject == b.gameObject || !Live(a) || !Live(b) || !Overlap(a, b)
                        || (trigger ? ra == null && rb == null : !Moving(ra) && !Moving(rb)))
                        continue;
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                        Tell(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                    else if (trigger)
                        Tell(a, b, "OnTriggerStay");
                }
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && Live(p.Item1) && Live(p.Item2) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
                Tell(a, b, "OnTriggerExit");
            contacts = touching;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var script in self.gameObject.GetComponents<MonoBehaviour>())
                    Send(script, message, message == "OnCollisionEnter" ? new Collision { collider = other } : other);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Ends the current scene and builds the one the host registered; its objects wake once all of them exist.
        public static void LoadScene(int sceneBuildIndex)
        {
            // The scene is torn down and built within this call; Unity's LoadScene completes the
            // load in the next frame.
            Host.objects.ToList().ForEach(Object.Destroy);
            Host.routines.Clear();
            Host.contacts.Clear();
            Host.pending = -1;
            Host.loaded = true;
            Host.scenes[sceneBuildIndex]();
            Host.objects.ToList().ForEach(g => Host.Wake(g));
        }

        public static void LoadSceneAsync(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}

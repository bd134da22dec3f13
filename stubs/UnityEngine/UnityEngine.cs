// Stand-in for the Unity engine: what the game's scripts call, and a player loop that runs them as Unity would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2(float x, float y)
    {
        public float x = x, y = y;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3(float x, float y, float z = 0)
    {
        public float x = x, y = y, z = z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion { public static Quaternion identity; }

    public enum KeyCode { None, Space, LeftArrow, RightArrow }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        static KeyCode[] now = { }, before = now;
        internal static void Hold(KeyCode[] held) { before = now; now = held; }
        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !GetKey(key) && before.Contains(key);
        /// <summary>
        /// Ignores axisName and returns exactly 1, -1 or 0 at once. Unity reads the named axis,
        /// smooths keyboard input and throws for unknown names.
        /// </summary>
        public static float GetAxis(string axisName) => GetKey(KeyCode.RightArrow) ? 1 : GetKey(KeyCode.LeftArrow) ? -1 : 0;
    }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new();

        public static void Frame(float deltaTime, params KeyCode[] held)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.Hold(held);
            foreach (var go in objects.ToArray())
                foreach (var mb in go.components.OfType<MonoBehaviour>())
                {
                    if (!go || !go.activeInHierarchy || !mb.enabled) continue;
                    if (!mb.started) { mb.started = true; mb.Call("Start"); }
                    mb.Call("Update");
                }
            foreach (var due in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
            {
                invokes.Remove(due);
                if (due.behaviour) due.behaviour.Call(due.method);
            }
            objects.RemoveAll(o => o.destroyed);
        }
    }

    public class Object
    {
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !(o is Component c ? c.gameObject : o).destroyed;

        /// <summary>
        /// Copies only the components, shallowly, and no child objects. Unity clones the whole
        /// hierarchy and remaps references into the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.position = position;
            foreach (var c in original.components.Skip(1))
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                k.OnCopied();
                copy.components.Add(k);
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at once, and on a component only marks it, leaving it attached and truthy.
        /// Unity destroys after the current Update loop and removes the component.
        /// </summary>
        public static void Destroy(Object obj) => obj.destroyed = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o && o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var mb in components.OfType<MonoBehaviour>()) mb.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void OnCopied() { }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal override void OnCopied() => started = false;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, args);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 right => new Vector3(1, 0, 0);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value + -parent.position;
        }

        public Transform parent
        {
            get;
            set { var p = position; field = value; position = p; }
        }
    }

    /// <summary>
    /// Never simulated here: velocity and gravityScale move nothing, and MovePosition teleports at
    /// once. Unity applies all of these in its physics step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public void MovePosition(Vector2 position) => transform.position = position;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public string currentState { get; private set; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void Play(string stateName) => currentState = stateName;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startTime = Time.time;
        internal override void OnCopied() => startTime = Time.time;
        public bool IsAlive() => Time.time - startTime < duration;
    }

    public class Material { public Vector2 mainTextureOffset; }
    public class Renderer : Component { public Material material = new(); }
    public class SpriteRenderer : Renderer { public bool flipX; }

    public class Collider2D : Behaviour { public bool isTrigger; }

    public class Collision2D(GameObject other)
    {
        public GameObject gameObject => other;
        public Transform transform => other.transform;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set => field = Math.Clamp(value, 0, 1); } = 1;
    }

    public class Text : Behaviour { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event Action<int> sceneLoaded;

        /// <summary>
        /// Rebuilds synchronously inside the call, whereas Unity completes LoadScene on the next
        /// frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var o in Engine.objects) o.destroyed = true;
            Engine.objects.Clear();
            Engine.invokes.Clear();
            sceneLoaded?.Invoke(sceneBuildIndex);
        }
    }
}

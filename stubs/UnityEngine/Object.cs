// A stand-in for the engine: objects, components, the behaviour lifecycle and coroutines, as the
// game's scripts call them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // False for null and for an object of an unloaded scene.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (var go in SceneManager.objects)
            {
                var found = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (found) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Finds an active object of the loaded scene by name.
        public static GameObject Find(string name)
        {
            return SceneManager.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // While a scene is being built, no Awake or OnEnable runs here until the loader syncs
            // every object, unlike Unity, which calls them inside AddComponent on an active
            // object.
            if (!SceneManager.building) SyncSelf();
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (!SceneManager.building) Sync();
        }

        // Brings this object's behaviours, then its children's, in line with activeInHierarchy.
        internal void Sync()
        {
            SyncSelf();
            foreach (var child in transform.children.ToList()) child.gameObject.Sync();
        }

        internal void SyncSelf()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Sync(activeInHierarchy);
        }

        // Calls a message such as OnCollisionEnter2D on each active behaviour of this object.
        internal void Send(string message, object argument)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                // Only enabled behaviours get the message here, whereas Unity also sends collision
                // messages to disabled behaviours.
                if (behaviour.isEnabled) behaviour.Call(message, argument);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found) return found;
            }
            return null;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position is world space only: a child doesn't move with its parent and SetParent changes
        /// no position, unlike Unity's Transform, which also has rotation and scale.
        /// </summary>
        public Vector3 position { get; set; }
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (!SceneManager.building) gameObject.Sync();
        }
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        internal bool awoken, isEnabled, started;

        // Lifecycle methods and messages are private in the scripts, so they are found by reflection.
        internal void Call(string method, object argument = null)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                methods[key] = info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            info?.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { argument });
        }

        internal void Sync(bool active)
        {
            if (active && !isEnabled)
            {
                if (!awoken)
                {
                    awoken = true;
                    Call("Awake");
                }
                if (!gameObject.activeInHierarchy || isEnabled) return;
                isEnabled = true;
                Call("OnEnable");
            }
            else if (!active && isEnabled)
            {
                isEnabled = false;
                Call("OnDisable");
                StopAllCoroutines();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Advance();
            if (!coroutine.done) Player.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Player.coroutines.Where(c => c.owner == this)) coroutine.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal int lastFrame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return !done && Time.frameCount > lastFrame && Time.unscaledTime >= resumeAt; }
        }

        // Runs the routine up to its next yield.
        internal void Advance()
        {
            lastFrame = Time.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            var wait = routine.Current as WaitForSecondsRealtime;
            // Any yield other than WaitForSecondsRealtime resumes on the next frame, so a yielded
            // Coroutine or nested IEnumerator isn't waited for as it is in Unity.
            resumeAt = wait == null ? 0f : Time.unscaledTime + wait.seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }
}

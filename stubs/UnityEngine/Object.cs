// A plain stand-in of the Unity engine: objects, components, behaviours and coroutines, written
// from what src/ calls. No rendering, sound device or physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindAnyObjectByType<T>() where T : Object => Engine.All<T>().FirstOrDefault();

        public static T FindFirstObjectByType<T>() where T : Object => Engine.All<T>().FirstOrDefault();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.activeSelf = false;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            // Unlike Unity, where a clone of an inactive original stays inactive, this stub always
            // activates the clone, so an inactive prefab still gives a live object whose
            // behaviours wake here.
            clone.SetActive(true);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys at the end of the frame and also accepts components,
            // this stub removes the object at once. It accepts only a GameObject, and any other
            // Object fails the cast.
            var gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            Engine.Objects.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
            }
            return component;
        }

        /// <summary>
        /// Waking an object calls Awake (once) and OnEnable of its behaviours; putting it to sleep
        /// calls OnDisable and stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (value) behaviour.Wake();
                else
                {
                    behaviour.StopAllCoroutines();
                    behaviour.Call("OnDisable");
                }
            }
        }

        /// <summary>
        /// Unity by default logs an error when no behaviour has the method, but this stub does
        /// nothing in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    /// <summary>position is the parent's position plus localPosition; no rotation or scale.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        bool awoken;
        internal bool started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        /// <summary>
        /// Calls a message, public or private, when the script has it. As in Unity, an exception
        /// is logged and the frame goes on.
        /// </summary>
        internal void Call(string message, object value = null)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Engine.coroutines.Where(c => c.owner == this))
            {
                coroutine.done = true;
            }
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running routine: it waits a frame, until a scaled time, or until another routine is done.
    /// </summary>
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float resumeAt;
        internal Coroutine waitFor;

        internal bool Ready => !done && frame < Engine.frame && Engine.time >= resumeAt && (waitFor == null || waitFor.done);

        internal void Resume()
        {
            frame = Engine.frame;
            if (!routine.MoveNext())
            {
                done = true;
                Engine.coroutines.Remove(this);
                return;
            }
            waitFor = routine.Current as Coroutine;
            resumeAt = routine.Current is WaitForSeconds wait ? Engine.time + wait.seconds : 0;
        }
    }
}

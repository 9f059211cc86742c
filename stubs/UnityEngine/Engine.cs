// A plain stand-in of the Unity engine: the frame, input, time, camera and the collider point test,
// written from what src/ calls. No rendering, sound device or physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it runs frames and empties the scene.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static float time;
        static GameObject pressed;

        internal static IEnumerable<T> All<T>() => Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        /// <summary>
        /// One frame: the pointer's messages, then every pending Start, every Update, and the
        /// coroutines whose wait is over.
        /// </summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            if (Input.mouseDown)
            {
                pressed = Physics2D.Raycast(Input.mousePosition, Vector2.zero).collider?.gameObject;
                pressed?.SendMessage("OnMouseDown");
            }
            else if (Input.mouseHeld)
            {
                pressed?.SendMessage("OnMouseDrag");
            }
            if (Input.mouseUp)
            {
                pressed?.SendMessage("OnMouseUp");
                pressed = null;
            }
            foreach (var behaviour in All<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in All<MonoBehaviour>().Where(b => b.started && b.gameObject.activeSelf))
            {
                behaviour.Call("Update");
            }
            foreach (var coroutine in coroutines.ToList().Where(c => c.Ready))
            {
                coroutine.Resume();
            }
            Input.mouseDown = Input.mouseUp = false;
            Input.buttons.Clear();
        }

        public static void Reset()
        {
            Objects.Clear();
            coroutines.Clear();
            pressed = null;
            time = 0;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
            Input.buttons.Clear();
            SceneManagement.SceneManager.active = default;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool mouseDown, mouseHeld, mouseUp;
        internal static readonly HashSet<string> buttons = new HashSet<string>();

        /// <summary>
        /// Only button 0 can read true here, unlike Unity, where buttons 1 and 2 report their own
        /// presses.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);

        public static void PressMouse() => mouseDown = mouseHeld = true;

        public static void ReleaseMouse()
        {
            mouseUp = true;
            mouseHeld = false;
        }

        public static void PressButton(string buttonName) => buttons.Add(buttonName);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    /// <summary>One screen pixel is one world unit, with the origin at the origin.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// Gives the first camera found, whatever its tag, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindFirstObjectByType<Camera>();

        /// <summary>
        /// Returns the point unchanged, while Unity maps it through the camera's projection and
        /// position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Only the zero direction is known: the first active box that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Engine.All<BoxCollider2D>().FirstOrDefault(box => box.Holds(origin)) };
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// The top value is never returned here because NextDouble stays below 1, while Unity's
        /// float Range can return its maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }
}

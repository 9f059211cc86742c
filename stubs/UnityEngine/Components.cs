// A plain stand-in of the Unity engine: colliders, bodies, renderers and sound, written from what
// src/ calls. Nothing is drawn or heard, and no motion is simulated: contacts come from the host.
using System;

namespace UnityEngine
{
    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            Vector2 center = (Vector2)transform.position + offset;
            return Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>A body of mass 1 whose velocity changes only by AddForce: no motion is simulated.</summary>
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * 0.02f;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps the name of the state played last.</summary>
    public class Animator : Component
    {
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public bool enabled = true;
        public Color startColor;
        public Color endColor;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioClip : Object
    {
    }

    /// <summary>No sound device: each clip played prints one line.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log($"Sound: {clip.name}");
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>Records the scene loaded last and prints it; no scene is unloaded.</summary>
    public static class SceneManager
    {
        internal static Scene active;

        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            Debug.Log($"Scene: {sceneName}");
        }

        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>Empty: only so that the scripts' using of this namespace compiles.</summary>
    public class VisualElement
    {
    }
}

// Stand-in for the Unity engine (not rebuilt): the built-in components, input, scenes and events the scripts use.
// Nothing is drawn or heard: renderers, animators, audio and particles only keep their state.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        [SerializeField] internal string state = "";
        public void Play(string stateName, int layer = -1) { state = stateName; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { objName = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720; Unity uses the actual screen size.
        /// </summary>
        internal const float width = 1280, height = 720;
        internal float orthographicSize = 5;

        /// <summary>
        /// Takes the first enabled camera of any tag; Unity's Camera.main wants the tag MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// Always maps as an orthographic camera; Unity uses the camera's own projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * width / height;
            return new Vector3(c.x + (p.x / width * 2 - 1) * w, c.y + (p.y / height * 2 - 1) * h, c.z + p.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * width / height;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * width, ((p.y - c.y) / h + 1) / 2 * height, 0);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool simulated = true;
        internal float restTime;

        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
            restTime = 0;
        }

        // a body that has been at rest for half a second sleeps
        public bool IsSleeping() => restTime >= 0.5f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector3 area => Vector3.zero;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var z = area;
                return new Bounds(transform.position, new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), 0));
            }
        }
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r && r.simulated) return r;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector3 area => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector3 area => new Vector3(radius * 2, radius * 2, 0);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public enum KeyCode { Space }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        /// <summary>
        /// Only button 0 is ever seen; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.held && !Engine.wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !Engine.held && Engine.wasHeld;
        /// <summary>
        /// Always false, so no key press is ever seen; Unity reports the frame a key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

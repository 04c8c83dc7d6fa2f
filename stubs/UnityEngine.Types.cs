// Stand-in for the Unity engine (UnityEngine), which no registry serves: its values, attributes,
// static services and the plain components the game's scripts call. Nothing is drawn or heard:
// a speaker prints what it plays, and the host reads the rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 down => new Vector2(0, -1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        /// <summary>
        /// The comparison here is exact, unlike Unity's, which treats vectors closer than about
        /// 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Bounds
    {
        internal Vector3 min, max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size / 2;
            max = center + size / 2;
        }

        public Vector3 center => (min + max) / 2;
        public Vector3 size => max - min;

        public void Encapsulate(Vector3 point)
        {
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    /// <summary>deltaTime is one 0.02 s frame times timeScale; time is scaled time.</summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float fixedDeltaTime => Engine.FrameTime;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }

    /// <summary>A straight line between two keys, held flat past either end.</summary>
    public class AnimationCurve
    {
        private float timeStart, valueStart, timeEnd, valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };

        public float Evaluate(float time) => Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;

        /// <summary>
        /// Takes effect immediately here. Unity applies a resolution change at the end of the
        /// current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
            => (Screen.width, Screen.height, fullScreen) = (width, height, fullscreen);
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>Read by the host, which then ends.</summary>
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key) => floats.TryGetValue(key, out float value) ? value : 0f;
        public static void SetFloat(string key, float value) => floats[key] = value;
    }

    public static class Gizmos
    {
        // Editor only: draws nothing at run time.
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out object value) ? (float)value : 0f;
        public void SetVector(string name, Vector2 value) => values[name] = value;
    }

    /// <summary>A speaker: prints each clip it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip?.name);
        public void Play() => PlayOneShot(clip);
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        private Material own;

        // Reading it gives this renderer its own Material.
        public Material material => own ??= new Material();
    }

    public class TrailRenderer : Component
    {
        // No trail is drawn, so there is none to clear.
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public bool isStopped => !isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
    }

    /// <summary>A circle, for the engine's overlap test.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position => transform.position;

        /// <summary>
        /// Sets the transform immediately here. Unity moves the body to the position during the
        /// next physics update.
        /// </summary>
        public void MovePosition(Vector2 position) => transform.position = position;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>One walkable rectangle, which the host sets.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static Bounds area;

        // A point within maxDistance of the rectangle hits at its nearest walkable point.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = Nearest(sourcePosition) };
            return (hit.position - sourcePosition).magnitude <= maxDistance;
        }

        internal static Vector3 Nearest(Vector3 point)
            => new Vector3(Mathf.Clamp(point.x, area.min.x, area.max.x), Mathf.Clamp(point.y, area.min.y, area.max.y), point.z);
    }

    /// <summary>Walks straight to its destination at its speed each frame, inside the rectangle.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3? destination;

        /// <summary>
        /// Always returns true here. Unity returns false when the destination request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = NavMesh.Nearest(target);
            return true;
        }

        private void Update()
        {
            if (destination is not Vector3 target) return;
            Vector3 way = target - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? target : transform.position + way / way.magnitude * step;
        }
    }
}

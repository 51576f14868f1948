// Stand-in for the Unity engine: the built-in components, input, time, log and quitting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // The host sets where the mouse is, the fingers on the screen and the keys pressed this frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<string> keysDown = new HashSet<string>();
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitCalled;
        public static void Quit() => quitCalled = true;
    }

    // Perspective, vertical field of view 60 degrees, on a 1920 x 1080 screen.
    public class Camera : Behaviour
    {
        public static Camera main
            => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = MathF.Tan(MathF.PI / 6) * position.z, halfWidth = halfHeight * 1920 / 1080;
            var local = new Vector3((position.x / 960 - 1) * halfWidth, (position.y / 540 - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    // The sound device's stand-in: a silent clip with no end, 44100 samples a second of scaled time.
    public class AudioSource : Behaviour
    {
        double samples;
        bool playing;
        public int timeSamples { get => (int)samples; set => samples = value; }
        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Stop() => (playing, samples) = (false, 0);
        internal void Advance() => samples += playing ? 44100.0 * Time.deltaTime : 0;
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
    }

    // Mass 1; the engine moves the body by velocity x deltaTime each frame.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    // Tested as boxes around the object's position, times its scale.
    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract Vector3 halfSize { get; }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position, sa = transform.localScale, sb = other.transform.localScale;
            Vector3 ha = halfSize, hb = other.halfSize;
            return MathF.Abs(a.x - b.x) < ha.x * sa.x + hb.x * sb.x && MathF.Abs(a.y - b.y) < ha.y * sa.y + hb.y * sb.y
                && MathF.Abs(a.z - b.z) < ha.z * sa.z + hb.z * sb.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 halfSize => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override Vector3 halfSize => new Vector3(radius, height / 2, radius);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

// Stand-in for the game engine, which can't be had here: only what the scripts in src/ call, and
// what the host (example/) needs to build a scene, hold keys, deliver collisions and run frames.
// Physics has gravity and torque but no collision solving; nothing is drawn and no sound is heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum KeyCode { LeftArrow, RightArrow, Space }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    /// <summary>A 2D rotation: only the angle about z, in [0, 360) as the engine gives it.</summary>
    public struct Quaternion
    {
        private float mZ;
        public Vector3 eulerAngles => new Vector3(0f, 0f, mZ);
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { mZ = (z % 360f + 360f) % 360f };
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public static class Input
    {
        private static HashSet<KeyCode> sHeld = new(), sHeldLastFrame = new();
        public static bool GetKey(KeyCode key) => sHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !sHeldLastFrame.Contains(key);
        public static bool GetButton(string buttonName) => buttonName == "Jump" && GetKey(KeyCode.Space);
        /// <summary>For the host: holds the key down, or lets it go.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) sHeld.Add(key); else sHeld.Remove(key); }
        internal static void EndFrame() => sHeldLastFrame = new HashSet<KeyCode>(sHeld);
    }

    public class GameObject
    {
        private readonly List<Component> mComponents = new();
        public string name;
        public string tag = "Untagged";
        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        /// <summary>A new object belongs to the loaded scene.</summary>
        public GameObject(string name) { this.name = name; SceneManager.sObjects.Add(this); }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            mComponents.Add(component);
            return component;
        }

        /// <summary>Calls the method, private ones too, on each component that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in mComponents) component.Call(methodName, value);
        }

        public static GameObject Find(string name) => Active().FirstOrDefault(o => o.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(o => o.tag == tag).ToArray();
        private static IEnumerable<GameObject> Active() => SceneManager.sObjects.Where(o => o.activeSelf);

        /// <summary>For the host: one frame of the loaded scene.</summary>
        public static void RunFrame()
        {
            // The frame runs on the scene loaded when it began: one loaded during it starts with the next.
            var scene = Active().ToList();
            var scripts = scene.SelectMany(o => o.mComponents.OfType<MonoBehaviour>()).ToList();
            void Phase(string methodName)
            {
                foreach (var script in scripts.Where(s => s.gameObject.activeSelf)) script.Call(methodName, null);
            }
            foreach (var script in scripts.Where(s => !s.mStarted))
            {
                script.mStarted = true;
                script.Call("Start", null);
            }
            Phase("FixedUpdate");
            foreach (var body in scene.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null)) body.Step();
            Phase("Update");
            Phase("LateUpdate");
            Input.EndFrame();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        private float mFallSpeed, mAngularVelocity, mTorque;

        /// <summary>Torque counter-clockwise; taken into the angular velocity at the next physics step.</summary>
        public void AddTorque(float torque) => mTorque += torque;

        internal void Step()
        {
            mFallSpeed += 9.81f * gravityScale * Time.deltaTime;
            mAngularVelocity += mTorque;
            mTorque = 0f;
            transform.position += new Vector3(0f, -mFallSpeed * Time.deltaTime, 0f);
            transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + mAngularVelocity * Time.deltaTime);
        }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public class SurfaceEffector2D : Behaviour
    {
        public float speed;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>Has no clip: once played, it stays playing.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

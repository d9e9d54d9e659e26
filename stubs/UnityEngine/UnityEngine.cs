// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts,
// its start and its tests call. It runs the frames (Start once, then Update), Instantiate and Destroy for real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        // Copies the prefab with every component and its field values; the copy joins the scene.
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the prefab's name, unlike Unity, which appends "(Clone)".
            var copy = new GameObject(original.name);
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            Engine.scene.Add(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once: the object tests false and leaves the scene immediately,
            // unlike Unity, which destroys it only after the current frame's Update loop.
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components) component.destroyed = true;
                Engine.scene.Remove(gameObject);
            }
        }

        public static T[] FindObjectsOfType<T>() => Engine.scene.SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Start and Update are private in the scripts: found by name, as Unity does.
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class Material : Object { }

    // The host's part: the scene's objects and the frame loop.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public static void Load(params GameObject[] objects)
        {
            scene.Clear();
            scene.AddRange(objects);
        }

        // Objects instantiated during the frame join the next one.
        public static void Frame(float deltaTime)
        {
            // deltaTime is the caller's fixed value here, not the measured time between frames as
            // in Unity.
            Time.deltaTime = deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour) behaviour.Call("Update");
            }
        }
    }

    public enum KeyCode { A, D, Space }

    public static class Input
    {
        /// <summary>
        /// Holds one key at most, so GetKey is true for a single key at a time, unlike Unity, where
        /// several keys can be held together.
        /// </summary>
        public static KeyCode? Held;
        public static bool GetKey(KeyCode key) => Held == key;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sin(float f) => MathF.Sin(f);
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

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        // The angle in degrees between two directions; 0 where either is zero.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (lengths == 0f) return 0f;
            float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / lengths;
            return MathF.Acos(Math.Clamp(cos, -1f, 1f)) * 180f / MathF.PI;
        }
    }

    // Kept as its Euler angles, each in [0, 360): the only form that the scripts use.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };

        static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
    }
}

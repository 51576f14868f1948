// Stand-in for the Unity engine: the scene and its frame, and the host-side calls that play/ and the
// tests use to keep prefabs out of the scene, run frames and start again from an empty scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        const BindingFlags AnyAccess = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The active objects of the scene, the way the scripts see it.
        public static List<GameObject> Live() => scene.Where(g => g.activeInHierarchy).ToList();

        // Takes an object and its children out of the scene: a prefab to instantiate from.
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in root.Tree())
                scene.Remove(g);
            return root;
        }

        public static void Clear()
        {
            scene.Clear();
            destroying.Clear();
            routines.Clear();
            touching.Clear();
            Input.keysDown.Clear();
            Input.touches = new Touch[0];
            (Time.time, Time.deltaTime, Time.timeScale, Application.quitCalled) = (0, 0, 1, false);
        }

        // One frame of dt seconds.
        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var source in All<AudioSource>())
                source.Advance();

            var scripts = All<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.started && s.enabled))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (var script in scripts.Where(s => s.started && s.enabled && s.gameObject.activeInHierarchy))
                Call(script, "Update");

            // A routine that last yielded null or a zero WaitForSeconds has resumeAt equal to
            // Time.time. So one started from Start or Update is stepped again here in the same
            // frame; in Unity it waits for the next.
            foreach (var routine in routines.ToList().Where(r => Time.time >= r.resumeAt))
                Step(routine);
            routines.RemoveAll(r => r.done);

            // Here bodies move and triggers fire after Update and coroutines, once per frame of
            // any length. Unity runs physics and OnTriggerEnter before Update, on its fixed step.
            foreach (var body in All<Rigidbody>())
                body.transform.position += body.velocity * Time.deltaTime;
            var colliders = All<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    // Any two enabled colliders that begin to overlap send OnTriggerEnter to both
                    // objects. Unity sends it only when one is a trigger and one has a Rigidbody.
                    if (colliders[i].Overlaps(colliders[j]) && now.Add(pair) && !touching.Contains(pair))
                    {
                        Trigger(colliders[i], colliders[j]);
                        Trigger(colliders[j], colliders[i]);
                    }
                }
            touching = now;

            foreach (var g in destroying.SelectMany(g => g.Tree()).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                scene.Remove(g);
            }
            destroying.ForEach(g => g.transform.parent = null);
            destroying.Clear();
            Input.keysDown.Clear();
        }

        static List<T> All<T>() => Live().SelectMany(g => g.components).OfType<T>().ToList();

        static void Trigger(Collider collider, Collider other)
        {
            foreach (var script in collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(script, "OnTriggerEnter", other);
        }

        // Calls a script's message by name, whatever its access; what it throws is logged.
        static void Call(MonoBehaviour script, string message, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(message, AnyAccess)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException, script, message);
            }
        }

        static void Log(Exception e, MonoBehaviour script, string where)
            => Debug.Log($"{e.GetType().Name} in {script.GetType().Name}.{where}: {e.Message}");

        internal static Coroutine Run(Coroutine routine)
        {
            routines.Add(routine);
            Step(routine);
            return routine;
        }

        // Runs a routine on to its next yield; it waits there the scaled seconds of a WaitForSeconds.
        static void Step(Coroutine routine)
        {
            if (routine.done || routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
            {
                routine.done = true;
                return;
            }
            try
            {
                routine.done = !routine.routine.MoveNext();
                routine.resumeAt = Time.time + ((routine.routine.Current as WaitForSeconds)?.seconds ?? 0);
            }
            catch (Exception e)
            {
                routine.done = true;
                Log(e, routine.owner, "coroutine");
            }
        }

        // Instantiate: copies the hierarchy and every component's fields; references into it point into the copy.
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(original, null, copies);
            copy.name += "(Clone)";
            // Every field, private ones included, is copied. Unity's Instantiate copies only
            // serialized fields.
            foreach (var (from, to) in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    if (type != typeof(MonoBehaviour))
                        foreach (var field in type.GetFields(AnyAccess | BindingFlags.DeclaredOnly))
                            field.SetValue(to, Map(field.GetValue(from), copies));
            (copy.transform.position, copy.transform.rotation) = (position, rotation);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            var (from, to) = (original.transform, copy.transform);
            (to.localPosition, to.localRotation, to.localScale) = (from.localPosition, from.localRotation, from.localScale);
            copies[original] = copy;
            copies[from] = to;
            foreach (var component in original.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                copies[component] = made;
            }
            foreach (var child in original.transform.children)
                Clone(child.gameObject, to, copies);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> copies)
        {
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(array.GetValue(i), copies), i);
                return copy;
            }
            return value != null && copies.TryGetValue(value, out var copied) ? copied : value;
        }
    }
}

// Stand-in for Unity's player loop, physics and messages, so that the game's scripts run here; no part of the game.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float FixedStep = 0.02f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        static HashSet<(Rigidbody, Collider)> touching = new HashSet<(Rigidbody, Collider)>();
        static float fixedTime;
        internal static bool quitting;

        public static IEnumerable<GameObject> Objects => scene;

        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static void Reset()
        {
            scene.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            fixedTime = Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            quitting = false;
            PlayerPrefs.values = null;
            Advertisements.Advertisement.shown = 0;
        }

        /// <summary>
        /// Runs frames for the given unscaled seconds; false once the game has quit.
        /// </summary>
        public static bool Run(float seconds)
        {
            var end = Time.unscaledTime + seconds - 0.0001f;
            while (Time.unscaledTime < end)
            {
                if (!Frame())
                {
                    return false;
                }
            }
            return true;
        }

        public static bool Frame()
        {
            // Each frame lasts exactly 1/targetFrameRate seconds, or 1/60 when that is unset,
            // where Unity measures real time; Run thus counts frames, not clock time.
            var delta = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.unscaledTime += delta;
            Time.time += delta * Time.timeScale;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            while (fixedTime + FixedStep <= Time.time)
            {
                fixedTime += FixedStep;
                foreach (var behaviour in Behaviours())
                {
                    Send(behaviour, "FixedUpdate");
                }
                Simulate();
            }
            foreach (var behaviour in Behaviours())
            {
                Send(behaviour, "Update");
            }
            foreach (var routine in routines.ToArray().Where(r => !r.done && r.wake <= Time.time))
            {
                Step(routine);
            }
            routines.RemoveAll(r => r.done);
            foreach (var gameObject in doomed)
            {
                Remove(gameObject);
            }
            doomed.Clear();
            if (quitting)
            {
                foreach (var behaviour in scene.ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>()))
                {
                    Send(behaviour, "OnApplicationQuit");
                }
            }
            return !quitting;
        }

        static MonoBehaviour[] Behaviours() => scene.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToArray();

        static void Simulate()
        {
            var bodies = scene.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null).ToArray();
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                var constant = body.GetComponent<ConstantForce>();
                body.velocity += (body.force + (constant != null ? constant.force : Vector3.zero)) * FixedStep;
                body.force = Vector3.zero;
                // Bodies only move here: non-trigger colliders never collide with or block one
                // another, unlike in Unity's physics.
                body.transform.position += body.velocity * FixedStep;
            }
            var triggers = scene.Select(g => g.GetComponent<Collider>()).Where(c => c != null && c.isTrigger).ToArray();
            var inside = new HashSet<(Rigidbody, Collider)>();
            foreach (var body in bodies)
            {
                foreach (var trigger in triggers.Where(t => Inside(body.transform.position, t)))
                {
                    inside.Add((body, trigger));
                    if (!touching.Contains((body, trigger)))
                    {
                        // Only OnTriggerEnter, only to the trigger's object, and decided by the
                        // body's position inside the box; Unity also sends it to the other object
                        // and sends OnTriggerStay and OnTriggerExit.
                        trigger.gameObject.SendMessage("OnTriggerEnter", body.GetComponent<Collider>());
                    }
                }
            }
            touching = inside;
        }

        static bool Inside(Vector3 point, Collider box)
        {
            var offset = point - box.transform.position;
            return System.Math.Abs(offset.x) <= box.size.x / 2 && System.Math.Abs(offset.y) <= box.size.y / 2
                && System.Math.Abs(offset.z) <= box.size.z / 2;
        }

        static void Remove(GameObject gameObject)
        {
            scene.Remove(gameObject);
            routines.ForEach(r => r.done |= r.owner.gameObject == gameObject);
            gameObject.transform.parent = null;
            foreach (Transform child in gameObject.transform.Cast<Transform>().ToArray())
            {
                Remove(child.gameObject);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, bool invoke)
        {
            var started = new Coroutine { owner = owner, routine = routine, invoke = invoke };
            routines.Add(started);
            Step(started);
            return started;
        }

        static void Step(Coroutine routine)
        {
            if (!routine.routine.MoveNext())
            {
                routine.done = true;
                return;
            }
            routine.wake = Time.time + ((routine.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        /// <summary>
        /// Calls the named method, public or not, as Unity's messages do; false when the target has none.
        /// </summary>
        internal static bool Send(object target, string method, object value = null)
        {
            var found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { value }, null);
            return found != null;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool invoke;
        internal bool done;
        internal float wake;
    }
}

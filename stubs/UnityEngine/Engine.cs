// A plain stand-in for the Unity engine, not the engine itself: input, time, level loading and the
// frame loop that the player program runs, as far as the scripts of src/ and the host in example/
// need them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Space
    }

    /// <summary>
    /// The host sets the keys of each frame. A key is down in the frame it went down, in every
    /// message of that frame.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool anyKey { get { return held.Count > 0; } }

        public static bool anyKeyDown { get { return down.Count > 0; } }

        // -1, 0 or 1 from the arrow keys.
        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? Axis(KeyCode.LeftArrow, KeyCode.RightArrow) : Axis(KeyCode.DownArrow, KeyCode.UpArrow);
        }

        private static float Axis(KeyCode negative, KeyCode positive)
        {
            return (held.Contains(positive) ? 1 : 0) - (held.Contains(negative) ? 1 : 0);
        }
    }

    /// <summary>
    /// A frame is one fixed step of 0.02 s unless the host asks for another count, so a run repeats.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }

        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel { get { return 0; } }

        // The level is built again from scratch at the end of the frame.
        public static void LoadLevel(int index)
        {
            Engine.reload = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// The host's side of the stand-in: the level's objects and the frame loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool reload;
        private static Action build;
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static int frame { get; private set; }

        /// <summary>
        /// Builds the level with buildLevel, which LoadLevel calls again, and starts time and the
        /// random numbers from zero.
        /// </summary>
        public static void Load(Action buildLevel)
        {
            build = buildLevel;
            frame = 0;
            Time.realtimeSinceStartup = 0;
            Random.InitState(0);
            Input.held.Clear();
            Rebuild();
        }

        /// <summary>
        /// A template (prefab) object, kept out of the level.
        /// </summary>
        public static GameObject Template(string name)
        {
            GameObject template = new GameObject(name);
            objects.Remove(template);
            return template;
        }

        public static IEnumerable<GameObject> Live()
        {
            return objects.Where(o => !o.destroyed);
        }

        /// <summary>
        /// One frame with these keys held, of which down went down in it: Start for new scripts,
        /// FixedUpdate and the physics step as many times as steps (as when the frame rate and
        /// the physics rate differ), Update, then destroyed objects go and a level load runs.
        /// </summary>
        public static void Frame(IEnumerable<KeyCode> keys, IEnumerable<KeyCode> down, int steps = 1)
        {
            Input.held = new HashSet<KeyCode>(keys);
            Input.down = new HashSet<KeyCode>(down);
            frame++;
            Time.realtimeSinceStartup += Time.deltaTime * steps;

            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start", null);
            }
            for (int step = 0; step < steps; step++)
            {
                foreach (MonoBehaviour script in Scripts().Where(s => s.started))
                {
                    Send(script, "FixedUpdate", null);
                }
                Physics();
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.started))
            {
                Send(script, "Update", null);
            }

            foreach (GameObject gone in objects.Where(o => o.destroyed))
            {
                gone.transform.parent = null;
            }
            objects.RemoveAll(o => o.destroyed);
            if (reload)
            {
                Rebuild();
            }
        }

        private static void Rebuild()
        {
            reload = false;
            objects.Clear();
            contacts.Clear();
            build();
        }

        private static List<MonoBehaviour> Scripts()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // Messages are methods of any access, found by name, with no parameter or one.
        private static void Send(MonoBehaviour script, string message, object argument)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
        }

        private static void SendAll(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, argument);
            }
        }

        /// <summary>
        /// Moves the bodies, then sends Enter, Stay and Exit to both objects of each pair of
        /// overlapping spheres of which one has a Rigidbody: trigger messages when either is a
        /// trigger, else collision messages.
        /// </summary>
        private static void Physics()
        {
            foreach (Rigidbody body in Live().SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                body.position = body.position + body.speed * Time.deltaTime;
                if (!body.driven)
                {
                    body.speed = body.speed * 0.9f;
                }
                body.driven = false;
            }

            List<Collider> colliders = Live().SelectMany(o => o.components.OfType<Collider>()).ToList();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject.destroyed || b.gameObject.destroyed
                        || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
                        || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    Touch(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
                }
            }
            foreach ((Collider a, Collider b) in contacts.Where(p => !touching.Contains(p)))
            {
                if (!a.gameObject.destroyed && !b.gameObject.destroyed)
                {
                    Touch(a, b, "Exit");
                }
            }
            contacts = touching;
        }

        private static void Touch(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                SendAll(a.gameObject, "OnTrigger" + phase, b);
                SendAll(b.gameObject, "OnTrigger" + phase, a);
            }
            else
            {
                SendAll(a.gameObject, "OnCollision" + phase, new Collision { gameObject = b.gameObject });
                SendAll(b.gameObject, "OnCollision" + phase, new Collision { gameObject = a.gameObject });
            }
        }
    }
}

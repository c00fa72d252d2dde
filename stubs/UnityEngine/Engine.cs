// Stand-in for the Unity engine's player loop; not the real library. Unity runs the frames by
// itself: here example/ and tests/ drive them one at a time, on simulated time (60 frames a
// second, a fixed step of 0.02 s), so nobody waits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;
        private static int fixedClock;                      // in 1/300 s: a frame is 5, a fixed step 6

        /// <summary>
        /// Every exception that a message or a coroutine threw, as Unity's console lists them.
        /// </summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal static double time => frame / 60.0;

        /// <summary>
        /// A tap on the game area: Input.GetMouseButtonDown(0) is true during the next frame.
        /// </summary>
        public static void Tap()
        {
            Input.pendingTap = true;
        }

        public static void Key(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            Input.Latch();
            for (fixedClock += 5; fixedClock >= 6; fixedClock -= 6)
            {
                FixedStep();
            }
            StartNew();
            SendToStarted("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.afterFixed && c.frame < frame && time >= c.resumeAt - 1e-6 && coroutines.Contains(c))
                {
                    Step(c);
                }
            }
            Predicate<(Object obj, double due)> isDue = d => time >= d.due - 1e-6;
            var due = destroys.FindAll(isDue);
            destroys.RemoveAll(isDue);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            SceneManager.LoadPending();
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>
        /// Start for the behaviours that have not had it: in Unity before any input of the frame
        /// reaches them, so also before a button's press.
        /// </summary>
        internal static void StartNew()
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started && IsLive(b)))
            {
                mb.started = true;
                Send(mb, "Start");
            }
        }

        private static void FixedStep()
        {
            SendToStarted("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            foreach (Coroutine c in coroutines.Where(c => c.afterFixed).ToArray())
            {
                if (coroutines.Contains(c))
                {
                    Step(c);
                }
            }
        }

        /// <summary>
        /// Update and FixedUpdate: only for behaviours that have had their Start.
        /// </summary>
        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started))
            {
                if (IsLive(mb))
                {
                    Send(mb, message);
                }
            }
        }

        private static MonoBehaviour[] Behaviours()
        {
            return components.OfType<MonoBehaviour>().ToArray();
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return mb.live && !mb.destroyed;
        }

        /// <summary>
        /// Brings the MonoBehaviours under root in line with their objects' state, in the order
        /// they were built: Awake on the first activation, then OnEnable; OnDisable (and the end of
        /// their coroutines) when they go inactive.
        /// </summary>
        internal static void Sync(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            Collect(root.transform, list);
            foreach (MonoBehaviour mb in list.OrderBy(b => b.GetInstanceID()))
            {
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                bool on = mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
                if (on != mb.live)
                {
                    mb.live = on;
                    if (!on)
                    {
                        mb.StopAllCoroutines();
                    }
                    Send(mb, on ? "OnEnable" : "OnDisable");
                }
            }
        }

        private static void Collect(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, list);
            }
        }

        /// <summary>
        /// Calls a message by name on the behaviour, private ones too; an exception is reported
        /// and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void SendToAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(mb, message, arg);
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
            errors.Add(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.frame = frame;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            c.afterFixed = current is WaitForFixedUpdate;
            c.resumeAt = time + ((current as YieldInstruction)?.seconds ?? 0f);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.SetActive(false);
                go.transform.SetParent(null);
                Mark(go.transform);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Mark(Transform t)
        {
            t.gameObject.destroyed = true;
            objects.Remove(t.gameObject);
            foreach (Component component in t.gameObject.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in t.children)
            {
                Mark(child);
            }
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components; references inside the
        /// copied hierarchy point to the copy. Without a parent the copy takes the given world pose,
        /// under one it keeps the original's local pose. An active copy wakes at once.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                {
                    Serialization.CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (parent is null)
            {
                copy.transform.position = position;
                copy.transform.localAngle = rotation.z;
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }
            copy.name = source.name + "(Clone)";
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.SetActive(false);
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        /// <summary>
        /// Scene loading: every object of the current scene goes.
        /// </summary>
        internal static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            destroys.Clear();
        }
    }

    public class YieldInstruction
    {
        internal float seconds;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Counts the same simulated clock as WaitForSeconds: nothing here changes the time scale.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double resumeAt;
        internal bool afterFixed;
    }
}

// Stands in for the Unity engine: the player loop that wakes, enables, starts, updates and disables
// script behaviours, runs their invokes and coroutines, sends messages and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        internal static readonly List<Object> tracked = new List<Object>();
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static double time;
        internal static float deltaTime = 0.02f;
        internal static int frameCount;
        internal static object pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Track(Object o)
        {
            tracked.Add(o);
        }

        internal static void Clear()
        {
            foreach (Object o in tracked)
            {
                o.destroyed = true;
            }
            tracked.Clear();
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            exceptions.Clear();
            time = 0;
            deltaTime = 0.02f;
            frameCount = 0;
            pendingScene = null;
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name + args), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && (args < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == args))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name + args)] = found;
            return found;
        }

        static void Run(Action action, string where)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                exceptions.Add(inner);
                Console.Error.WriteLine(where + ": " + inner);
            }
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m != null)
            {
                Run(() => m.Invoke(mb, null), mb.GetType().Name + "." + name);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.live)
            {
                mb.live = false;
                mb.StopAllCoroutines();
                Call(mb, "OnDisable");
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                Activate(go);
            }
            else if (wasActive && !nowActive)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !go.activeInHierarchy)
                {
                    Sleep(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!child.gameObject.activeInHierarchy)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject == null || !mb.gameObject.activeInHierarchy || !mb.awoken)
            {
                return;
            }
            if (mb.enabled)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        /// <summary>
        /// Runs OnDisable through Sleep but never sends OnDestroy, unlike Unity, which calls
        /// OnDestroy on destroyed behaviours that were active.
        /// </summary>
        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            gameObjects.Remove(go);
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool withValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    MethodInfo m = Find(mb.GetType(), methodName, -1);
                    if (m != null)
                    {
                        received = true;
                        object[] args = m.GetParameters().Length == 1 ? new[] { withValue ? value : null } : null;
                        try
                        {
                            m.Invoke(mb, args);
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal static void Advance(Coroutine co)
        {
            bool more = false;
            Run(() => more = co.routine.MoveNext(), co.owner.GetType().Name + " coroutine");
            if (!more)
            {
                co.done = true;
                return;
            }
            // Only WaitForSeconds is told apart; null, a nested coroutine and every other yielded
            // value resume on the next frame, while Unity waits for a nested coroutine to finish.
            if (co.routine.Current is WaitForSeconds wait)
            {
                co.resumeAt = time + wait.seconds;
            }
            else
            {
                co.resumeAt = -1;
                co.readyFrame = frameCount + 1;
            }
        }

        static bool Due(double at)
        {
            return time >= at - 1e-4;
        }

        /// <summary>Calls the method on each enabled, started behaviour of an active object.</summary>
        static void CallStarted(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Call(mb, name);
                }
            }
        }

        internal static void Frame()
        {
            frameCount++;
            // Time advances by exactly deltaTime each frame, not by the real clock as in Unity.
            time += deltaTime;
            Input.BeginFrame();

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.live && !mb.started && !mb.destroyed)
                    {
                        mb.started = true;
                        startedAny = true;
                        Call(mb, "Start");
                    }
                }
            }
            // FixedUpdate runs exactly once per frame before Update, not on Unity's own fixed
            // timestep, and LateUpdate is never called.
            CallStarted("FixedUpdate");
            CallStarted("Update");
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (Due(inv.due))
                {
                    invokes.Remove(inv);
                    MethodInfo m = Find(inv.owner.GetType(), inv.method, 0);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    }
                    else
                    {
                        Run(() => m.Invoke(inv.owner, null), inv.owner.GetType().Name + "." + inv.method);
                    }
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && !co.owner.destroyed && (co.resumeAt >= 0 ? Due(co.resumeAt) : frameCount >= co.readyFrame))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
            Input.EndFrame();

            if (pendingScene != null)
            {
                object scene = pendingScene;
                pendingScene = null;
                List<string> names = UnityStandIn.Host.SceneNames;
                string name = scene is int index ? (index >= 0 && index < names.Count ? names[index] : null) : (string)scene;
                if (name == null || !names.Contains(name))
                {
                    Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                    return;
                }
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (go.transform.parent == null && !go.keptOnLoad)
                    {
                        DestroyGameObject(go);
                    }
                }
                UnityStandIn.Host.OpenScene(name);
            }
        }
    }
}

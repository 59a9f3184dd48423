// Stand-in for the Unity engine's player loop, Time, Input and coroutines. Engine is the host's
// side of it (not a Unity API): the example and the tests run frames, move the finger and clear
// the scene through it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public string method;
            public float time;
            public float repeat;
        }

        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<(int frame, Action action)> events = new List<(int, Action)>();
        internal static int frame;

        /// <summary>Runs an SDK or store event on a later frame, never inside the call that caused it.</summary>
        internal static void Later(Action action, int frames = 1)
        {
            events.Add((frame + frames, action));
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        public static void Press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = true;
            Input.held = true;
            Frame();
        }

        public static void Move(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Frame();
        }

        public static void Release()
        {
            Input.up = Input.held;
            Input.held = false;
            Frame();
        }

        /// <summary>Destroys every object and resets time, input and the SDKs' pending events and subscribers.</summary>
        public static void Clear()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.destroyed)
                {
                    DestroyTree(gameObject);
                }
            }
            behaviours.Clear();
            destroyQueue.Clear();
            events.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Input.held = Input.down = Input.up = false;
            Physics.Clear();
            MoPubManager.Clear();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var due in events.FindAll(e => e.frame <= frame))
            {
                events.Remove(due);
                due.action();
            }

            Physics.Step();

            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in live)
            {
                foreach (PendingInvoke pending in behaviour.invokes.ToArray())
                {
                    if (!behaviour.destroyed && pending.time <= Time.time && behaviour.invokes.Contains(pending))
                    {
                        if (pending.repeat < 0)
                        {
                            behaviour.invokes.Remove(pending);
                        }
                        else
                        {
                            pending.time += Math.Max(pending.repeat, FrameTime);
                        }
                        behaviour.Send(pending.method);
                    }
                }
            }

            foreach (MonoBehaviour behaviour in live)
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                {
                    Step(coroutine);
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    behaviour.Send("LateUpdate");
                }
            }

            foreach (var due in destroyQueue.FindAll(d => d.time <= Time.time))
            {
                destroyQueue.Remove(due);
                if (due.target is GameObject gameObject)
                {
                    DestroyTree(gameObject);
                }
                else
                {
                    due.target.destroyed = true;
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.down = Input.up = false;
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void DestroyTree(GameObject gameObject)
        {
            gameObject.transform.SetParentRaw(null);
            foreach (Transform part in gameObject.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.destroyed = true;
                objects.Remove(part.gameObject);
                foreach (Component component in part.gameObject.components)
                {
                    (component as MonoBehaviour)?.StopAllCoroutines();
                    component.destroyed = true;
                }
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.done || frame < coroutine.resumeFrame || Time.time < coroutine.resumeTime || (coroutine.waitingFor != null && !coroutine.waitingFor.done))
            {
                return;
            }
            coroutine.waitingFor = null;
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    coroutine.stack.Clear();
                    break;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.resumeFrame = frame + 1;
                coroutine.resumeTime = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                coroutine.waitingFor = top.Current as Coroutine;
                return;
            }
            coroutine.done = true;
            coroutine.owner.coroutines.Remove(coroutine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime
        {
            // Fixed at one frame's time here, so it is the same every frame; Unity measures the
            // real time the frame took.
            get { return Engine.FrameTime; }
        }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Mouse0 = 323
    }

    public static class Input
    {
        internal static bool held;
        internal static bool down;
        internal static bool up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            // Only the first mouse button is reported; every other key gives false here, whereas
            // Unity reads the keyboard as well.
            return key == KeyCode.Mouse0 && down;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key == KeyCode.Mouse0 && up;
        }
    }
}

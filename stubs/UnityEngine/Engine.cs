// A stand-in for the Unity engine, not the engine: frames, coroutines, time, input, saved ints,
// quitting and scenes, with the levers that the host and the tests pull.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames of 0.02 s: new behaviours' Awake and Start, FixedUpdate steps of 0.02 s of
    /// scaled time with bodies moving after each, Update, then coroutines.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static float fixedTime;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++)
            {
                Frame();
            }
        }

        private static void Frame()
        {
            Begin();
            fixedTime += step * Time.timeScale;
            while (fixedTime > step - 1e-5f)
            {
                fixedTime -= step;
                Time.deltaTime = step;
                Send("FixedUpdate");
                // Bodies only move by their velocity, with no gravity, drag or collision response,
                // unlike Unity, where a Rigidbody2D falls under gravity by default.
                foreach (Rigidbody2D body in GameObject.all.Where(o => o.Live).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
                {
                    body.transform.position = new Vector2(body.transform.position.x + body.velocity.x * step, body.transform.position.y + body.velocity.y * step);
                }
                Physics2D.Stay();
                Flush();
            }

            Time.deltaTime = step * Time.timeScale;
            Send("Update");
            foreach (Routine routine in routines.ToArray())
            {
                routine.wait -= Time.deltaTime;
                if (!routine.owner || !routine.owner.gameObject.Live)
                {
                    routines.Remove(routine);
                }
                else if (routine.wait < 1e-5f)
                {
                    Resume(routine);
                }
            }
            Input.EndFrame();
            Flush();
        }

        private static void Send(string method)
        {
            GameObject.all.ToList().ForEach(o => o.Send(method, null));
        }

        /// <summary>
        /// Awake, then Start, once, for each behaviour that has not had them, on active objects.
        /// </summary>
        internal static void Begin()
        {
            MonoBehaviour[] behaviours = GameObject.all.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            // Awake is held back here while a behaviour is disabled, unlike Unity, which calls
            // Awake on a disabled script of an active object.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken && b.enabled && b.gameObject.Live))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake", null);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.awoken && !b.started && b.enabled && b.gameObject.Live))
            {
                behaviour.started = true;
                behaviour.Send("Start", null);
            }
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.steps.MoveNext() && routine.owner)
            {
                routine.wait = routine.steps.Current is WaitForSeconds pause ? pause.seconds : 0f;
                routines.Add(routine);
            }
        }

        internal static void Flush()
        {
            doomed.ToList().ForEach(o => o.Remove());
            doomed.Clear();
        }

        internal static void Clear()
        {
            GameObject.all.ToList().ForEach(o => o.Remove());
            routines.Clear();
            doomed.Clear();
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
        public static float timeScale = 1f;
    }

    /// <summary>
    /// The host sets an axis, and presses a button for the next frame.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> pressed = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            // An axis never set gives 0, and set values apply at once with no smoothing; Unity
            // raises an error for an axis not set up.
            return axes.GetValueOrDefault(axisName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return pressed.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void PressButton(string buttonName)
        {
            pressed.Add(buttonName);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }

    /// <summary>
    /// Ints by key, in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, unlike Unity, which keeps them between runs.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return ints.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return ints.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            // Only records the request; Unity would close the running player.
            quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>
    /// Scene builders registered by build index, as the build settings list scene files.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int activeIndex;

        public static void Register(int buildIndex, Action builder)
        {
            builders[buildIndex] = builder;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = activeIndex };
        }

        /// <summary>
        /// Destroys the current scene's objects (their coroutines end), then builds the new one.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The scene is built at once and its Awake and Start run before LoadScene returns,
            // while Unity completes the load in the next frame.
            Engine.Clear();
            activeIndex = sceneBuildIndex;
            builders[sceneBuildIndex]();
            Engine.Begin();
        }
    }
}

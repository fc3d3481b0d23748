// Stand-in for the Unity engine (not Unity's code): the frame loop that a host drives. It starts
// behaviours in the order they were added, updates the active ones, fires Invoke timers, advances
// coroutines, loads scenes at the end of a frame and pulls audio through OnAudioFilterRead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static float time;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingLoad;

        /// <summary>The host's part: builds the objects of scene i.</summary>
        public static Action<int> sceneBuilder;

        /// <summary>Drops every object of the current scene and builds scene i.</summary>
        public static void LoadScene(int i)
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            Input.held.Clear();
            Input.before.Clear();
            sceneBuilder(i);
        }

        /// <summary>One frame of deltaTime seconds with these keys held.</summary>
        public static void Frame(float deltaTime, IEnumerable<string> keys)
        {
            Input.before = Input.held;
            Input.held = new HashSet<string>(keys);
            Time.deltaTime = deltaTime;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "Update");

            time += deltaTime;
            for (int i = 0; i < invokes.Count; i++)
                if (invokes[i].due <= time)
                {
                    var due = invokes[i];
                    invokes.RemoveAt(i--);
                    if (behaviours.Contains(due.owner)) Call(due.owner, due.method);
                }

            foreach (var co in coroutines.ToArray())
                if (!behaviours.Contains(co.owner) || !co.routine.MoveNext()) coroutines.Remove(co);

            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
                pendingLoad.isDone = true;
            }
        }

        /// <summary>Fills one block of interleaved samples through every OnAudioFilterRead.</summary>
        public static void ReadAudio(float[] data, int channels)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runs(mb)) Call(mb, "OnAudioFilterRead", data, channels);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, time + delay)); }

        static bool Runs(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy;

        static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.unityLogger.LogException(e.InnerException, mb);
            }
        }
    }
}

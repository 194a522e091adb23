// Stands in for the engine's player loop: the scene's objects and the frame that runs them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>
        /// Runs only Start, Update and LateUpdate, unlike Unity, which also runs FixedUpdate and
        /// physics.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b.IsRunning && !b.m_Started))
            {
                b.m_Started = true;
                b.Call("Start");
            }

            foreach (MonoBehaviour b in behaviours.Where(b => b.IsRunning))
                b.Call("Update");
            foreach (MonoBehaviour b in behaviours.Where(b => b.IsRunning))
                b.Call("LateUpdate");
        }

        public static void Clear()
        {
            Objects.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }
    }
}

// Stands in for the engine's Component: its GameObject, transform and the component look-ups.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Hierarchy(transform, includeInactive).SelectMany(t => t.gameObject.m_Components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Checks inactive objects too, unlike Unity, whose GetComponentInParent by default returns
        /// only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }

            return default;
        }

        private static IEnumerable<Transform> Hierarchy(Transform t, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                yield break;

            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                foreach (Transform child in Hierarchy(t.GetChild(i), includeInactive))
                    yield return child;
            }
        }
    }
}

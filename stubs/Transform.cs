// Stands in for the engine's Transform. Each transform keeps its own world pose; a parent's move
// does not carry its children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = new Quaternion(0, 0, 0, 1);
        public Transform parent { get; private set; }
        public int childCount { get { return m_Children.Count; } }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parent?.m_Children.Remove(this);
            parent = newParent;
            newParent?.m_Children.Add(this);
        }
    }
}

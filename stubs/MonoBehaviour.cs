// Stands in for the engine's MonoBehaviour: Awake, Start, Update and LateUpdate are private methods
// found by name and called by GameObject.AddComponent and Engine.RunFrame.
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal bool IsRunning
        {
            get { return !m_Destroyed && enabled && gameObject.activeInHierarchy; }
        }

        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                info.Invoke(this, null);
        }
    }
}

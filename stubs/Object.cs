// Stands in for the engine's Object: a name, false when null or destroyed, and Destroy.
namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o != null && !o.m_Destroyed;
        }

        public static void Destroy(Object o)
        {
            o.m_Destroyed = true;
            if (o is Component c)
                c.gameObject.m_Components.Remove(c);
            else if (o is GameObject g)
                Engine.Objects.Remove(g);
        }

        public override string ToString()
        {
            return name;
        }
    }
}

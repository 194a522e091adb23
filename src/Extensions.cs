/*
 * Helpers on engine types: a depth-first search by name, get-or-add for a component, and reading
 * or setting one bit of a byte.
 */
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Searches child 0's whole subtree before child 1, so a deep match under child 0 wins over
    /// child 1; the parent itself is never checked, and no match gives null.
    /// </summary>
    public static Transform FindChildRecursively(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
                return child;

            Transform found = child.FindChildRecursively(name);
            if (found != null)
                return found;
        }

        return null;
    }

    public static T FetchComponent<T>(this GameObject gameObject) where T : Component, new()
    {
        T component = gameObject.GetComponent<T>();
        // Uses the engine object's bool conversion, so a missing component makes a new one.
        return component ? component : gameObject.AddComponent<T>();
    }

    public static bool IsBitSet(this byte value, int bit)
    {
        // Bit 0 is the lowest; e.g. IsBitSet(5, 2) is true, since 5 is 101 in binary.
        return (value & (1 << bit)) != 0;
    }

    public static byte SetBit(this byte value, int bit)
    {
        // e.g. SetBit(1, 3) gives 9; a bit above 7 is lost in the byte cast.
        return (byte)(value | (1 << bit));
    }
}

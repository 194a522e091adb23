/*
 * Stores the gear index array by reference, without copying it. Each AttachGear replaces the array
 * and then runs the callbacks registered so far, in the order they were added.
 */
using System;
using UnityEngine;

public class CharacterGearHandler : MonoBehaviour
{
    private int[] m_Gear = new int[0];
    private Action m_OnAttachedGear;

    public void AddOnAttachedGearAction(Action action)
    {
        m_OnAttachedGear += action;
    }

    public void AttachGear(int[] gear)
    {
        m_Gear = gear;
        m_OnAttachedGear?.Invoke();
    }

    public int[] GetAllGearIndices()
    {
        return m_Gear;
    }
}

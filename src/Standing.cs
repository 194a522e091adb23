/*
 * Counts forceCapTime down by the frame time, stopping at zero.
 */
using System;
using UnityEngine;

public class Standing : MonoBehaviour
{
    public float forceCapTime;

    private void Update()
    {
        forceCapTime = Math.Max(0, forceCapTime - Time.deltaTime);
    }
}

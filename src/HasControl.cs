/*
 * Holds two flags, one for control and one for visual control, each set through its own method.
 */
using UnityEngine;

public class HasControl : MonoBehaviour
{
    public bool hasControl;
    public bool hasVisualControl;

    public void ChangeControl(bool control)
    {
        hasControl = control;
    }

    public void ChangeVisualControl(bool visualControl)
    {
        hasVisualControl = visualControl;
    }
}

using Landfall.Network;
using UnityEngine;

/// <summary>
/// On the local player's body: each frame hands his own hip position and look to LocalPlayer as a
/// received update, so that a body with m_SIMULATE set plays him back.
/// </summary>
public class SimulateMovementController : MonoBehaviour
{
    public static TABGPlayerClient LocalPlayer;

    private Transform m_Hip;
    private Transform m_Yrot;
    private Transform m_Xrot;

    private void Awake()
    {
        LocalPlayer = new TABGPlayerClient(0, name, 0);
        m_Hip = GetComponentInChildren<Hip>().transform;
        m_Yrot = GetComponentInChildren<MouseYLook>().transform;
        m_Xrot = GetComponentInChildren<RotateByMouseInput>().transform;
    }

    private void Update()
    {
        Vector2 rot = new Vector2(m_Yrot.rotation.eulerAngles.x, m_Xrot.rotation.eulerAngles.y);
        LocalPlayer.UpdatePlayer(m_Hip.position, rot, new Vector3(), 0, false);
    }
}

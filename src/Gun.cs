using UnityEngine;

public class Gun : MonoBehaviour
{
    /// <summary>
    /// 0 semi, 1 burst, 2 full auto.
    /// </summary>
    public int currentFireMode;
    public int bullets = 30;
}

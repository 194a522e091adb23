/*
 * One shot's data, filled by InputHandler.Fire and taken once through DidShoot.
 */
using UnityEngine;

public class ShootWrapper
{
    public WeaponType WeaponType;
    public bool HasDirection;
    public Vector3 Position;
    public Quaternion Direction;
}

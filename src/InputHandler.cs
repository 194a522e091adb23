using Landfall.Network;
using UnityEngine;

/// <summary>
/// The body's input. The host writes the local player's keys and mouse into these fields; a remote
/// copy has them set from received state.
/// </summary>
public class InputHandler : MonoBehaviour
{
    public bool isWalkingForward;
    public bool isWalkingBackward;
    public bool isStrafing;
    public bool isSpringting;
    public bool isCrouching;
    public bool isProne;
    public bool IsGMode;
    public bool DidJump;
    public bool IsADS;
    public bool IsHoldingFire;
    public Vector3 inputMovementDirection;

    private ShootWrapper m_Shot;

    private void Update()
    {
        if (IsHoldingFire)
            Fire(null);
    }

    /// <summary>
    /// Fires the held gun once, or attacks in melee without a gun. Aim is null for a shot without
    /// a direction.
    /// </summary>
    public void Fire(ShootDirectionWrapper aim)
    {
        Weapon weapon = GetComponent<WeaponHandler>().rightWeapon;
        Gun gun = weapon ? weapon.gun : null;
        m_Shot = new ShootWrapper { WeaponType = gun ? WeaponType.Ranged : WeaponType.Melee, HasDirection = aim != null };
        if (aim != null)
        {
            m_Shot.Position = aim.Position;
            m_Shot.Direction = aim.Direction;
        }

        if (gun)
            gun.bullets--;
    }

    public ShootWrapper DidShoot()
    {
        ShootWrapper shot = m_Shot;
        m_Shot = null;
        return shot;
    }

    public void NetworkShoot(FiringMode mode, ShootDirectionWrapper wrap)
    {
        if ((mode & FiringMode.FullAutoStart) != 0)
            IsHoldingFire = true;
        else if ((mode & FiringMode.FullAutoStop) != 0)
            IsHoldingFire = false;
        else
            Fire((mode & FiringMode.ContainsDirection) != 0 ? wrap : null);
    }

    public void SetMovementFlags(bool isWalkingForward, bool isWalkingBackwards, bool isStrafing, bool wantToSprint, bool wantsToJump, bool isCrouching, bool isProne)
    {
        this.isWalkingForward = isWalkingForward;
        isWalkingBackward = isWalkingBackwards;
        this.isStrafing = isStrafing;
        isSpringting = wantToSprint;
        DidJump = wantsToJump;
        this.isCrouching = isCrouching;
        this.isProne = isProne;
    }

    public void ChangeMovementVector(Vector3 direction)
    {
        inputMovementDirection = direction;
    }

    public void ChangeADSState(bool isADS)
    {
        IsADS = isADS;
    }

    public void NetworkJump()
    {
        DidJump = true;
    }
}

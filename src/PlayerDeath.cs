using System;
using Landfall.Network;
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
    public float health = 100;
    public bool isDown;
    public bool dead;

    private Action<Vector3, ForceWrapper, byte> m_OnDamaged;

    public void AddOnDamageEvent(Action<Vector3, ForceWrapper, byte> action)
    {
        m_OnDamaged += action;
    }

    /// <summary>
    /// A hit taken on this machine. byte.MaxValue as attacker means none.
    /// </summary>
    public void TakeDamage(float damage, Vector3 direction, ForceWrapper force, byte attacker = byte.MaxValue)
    {
        health -= damage;
        m_OnDamaged?.Invoke(direction, force, attacker);
    }

    /// <summary>
    /// Pushes the hip by a received hit. Health is left as assigned from the received state.
    /// </summary>
    public void DamagePlayer(float damage, Vector3 direction)
    {
        GetComponentInChildren<Hip>().GetComponent<Rigidbody>().AddForce(direction * damage, ForceMode.Impulse);
    }

    public void AssignNewHealth(float newHealth)
    {
        health = newHealth;
    }

    public void SetAliveState(bool isDead, bool isDown, float newHealth)
    {
        dead = isDead;
        this.isDown = isDown;
        health = newHealth;
    }

    public void GetDowned()
    {
        isDown = true;
    }

    public void Ressurect()
    {
        isDown = false;
        dead = false;
    }

    /// <summary>
    /// Dies outright on respawn, when already down, or with no teammate still up; else goes down.
    /// </summary>
    public void Kill(bool respawn)
    {
        if (respawn || isDown || GetComponent<NetworkPlayer>().GetVeryAliveTeamMateCount() == 0)
            dead = true;
        else
            isDown = true;
    }
}

/*
 * Holds one player as this client knows him: his identity, fixed at construction, his body
 * references, set when he joins, and the state received for him, mostly behind private setters.
 * UpdatePlayer stores a full update and stamps it with Time.time, while UpdatePosition moves him
 * without touching that stamp. TimeSinceLastPackage measures from the stamp. Down and Die only set
 * flags, which this class never clears.
 */
using TABG;
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// One player as this client knows him: who he is, his body, and the latest state received for
    /// him.
    /// </summary>
    public class TABGPlayerClient
    {
        /// <summary>
        /// Starts at negative infinity, so TimeSinceLastPackage gives positive infinity until the
        /// first UpdatePlayer.
        /// </summary>
        private float m_LastPackageTime = float.NegativeInfinity;

        public TABGPlayerClient(byte index, string name, byte team)
        {
            PlayerIndex = index;
            PlayerName = name;
            Team = team;
        }

        public byte PlayerIndex { get; }
        public string PlayerName { get; }
        public byte Team { get; }
        public GameObject PlayerObject { get; set; }
        public Transform PlayerHip { get; set; }
        /// <summary>
        /// Starts at 100, as PlayerDeath's health does.
        /// </summary>
        public float Health { get; private set; } = 100;
        public bool IsDowned { get; private set; }
        public bool IsDead { get; private set; }
        public Vector3 PlayerPosition { get; private set; }
        public Vector2 PlayerRotation { get; private set; }
        public byte MovementType { get; private set; }
        public Vector3 MovementDirection { get; private set; }
        public bool IsADS { get; private set; }
        /// <summary>
        /// Unlike the other state, this has a public setter.
        /// </summary>
        public TABGPlayerState PlayerState { get; set; }
        /// <summary>
        /// Starts at -1 until ChangeWeaponType sets it.
        /// </summary>
        public int HeldItemIndex { get; private set; } = -1;

        public void UpdatePlayer(Vector3 position, Vector2 rotation, Vector3 direction, byte movementType, bool isADS)
        {
            PlayerPosition = position;
            PlayerRotation = rotation;
            MovementDirection = direction;
            MovementType = movementType;
            IsADS = isADS;
            // In Program, Bob's update lands at Time.time 0.25, after five 0.05 frames; one more
            // 1/60 frame makes TimeSinceLastPackage about 0.0167.
            m_LastPackageTime = Time.time;
        }

        public void UpdatePosition(Vector3 position)
        {
            PlayerPosition = position;
        }

        public float TimeSinceLastPackage()
        {
            return Time.time - m_LastPackageTime;
        }

        public void UpdateHealth(float health)
        {
            Health = health;
        }

        public void Down()
        {
            IsDowned = true;
        }

        public void Die()
        {
            IsDead = true;
        }

        public void ChangeWeaponType(int itemIndex)
        {
            HeldItemIndex = itemIndex;
        }
    }
}

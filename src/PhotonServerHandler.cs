/*
 * Tracks joined players by byte index, remembers the local one and hands each body its
 * NetworkPlayer control when it joins. Team-mate queries compare teams against the local player.
 * Each request method passes its arguments to Server.Send, with its own name first through nameof,
 * so renaming a method renames the message it sends. KillLocalPlayer also marks the local client
 * dead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// The client's side of the match: the players who joined, and every request handed to the
    /// game's server.
    /// </summary>
    public class PhotonServerHandler : MonoBehaviour
    {
        /// <summary>
        /// Keyed by player index; a later join with the same index replaces the earlier client.
        /// </summary>
        private readonly Dictionary<byte, TABGPlayerClient> m_Players = new Dictionary<byte, TABGPlayerClient>();
        /// <summary>
        /// Null until a join with isLocal true; a second local join replaces it.
        /// </summary>
        private TABGPlayerClient m_LocalPlayer;

        public GameServer Server { get; } = new GameServer();

        /// <summary>
        /// The client is filled in and registered before GetControl, so GetControl already sees
        /// PlayerObject, PlayerHip and the map entry.
        /// </summary>
        public TABGPlayerClient PlayerJoined(byte index, string playerName, byte team, GameObject body, bool isLocal)
        {
            TABGPlayerClient client = new TABGPlayerClient(index, playerName, team);
            client.PlayerObject = body;
            // Takes the first active Hip in depth-first order; a body without one throws at
            // .transform.
            client.PlayerHip = body.transform.GetComponentInChildren<Hip>().transform;
            m_Players[index] = client;
            if (isLocal)
                m_LocalPlayer = client;

            body.GetComponent<NetworkPlayer>().GetControl(this, isLocal, client);
            return client;
        }

        public TABGPlayerClient GetPlayer(byte index)
        {
            // Throws KeyNotFoundException for an index that never joined.
            return m_Players[index];
        }

        public TABGPlayerClient[] GetTeamMates(bool includeLocalPlayer, bool onlyAlive)
        {
            // Before any local join there is no team to compare with, so the result is empty.
            if (m_LocalPlayer == null)
                return new TABGPlayerClient[0];

            // With Alice local and Bob both on team 1, includeLocalPlayer false gives [Bob];
            // onlyAlive also drops any client whose IsDead is set.
            return m_Players.Values.Where(p => p.Team == m_LocalPlayer.Team
                && (includeLocalPlayer || p != m_LocalPlayer)
                && (!onlyAlive || !p.IsDead)).ToArray();
        }

        public void ShowDownEvent(string text)
        {
            // Only logs the text; nothing is sent.
            Debug.Log(text);
        }

        public void KillLocalPlayer()
        {
            // Sends first, then marks the local client dead; a local player must have joined, or
            // this throws.
            Server.Send(nameof(KillLocalPlayer), m_LocalPlayer.PlayerIndex);
            m_LocalPlayer.Die();
        }

        public void ClientDoEffect(byte index, WeaponEffect effect, float multiplier)
        {
            Server.Send(nameof(ClientDoEffect), index, effect, multiplier);
        }

        public void DamageEntity(byte index, float health, Vector3 direction, ForceWrapper force, byte attacker)
        {
            Server.Send(nameof(DamageEntity), index, health, direction, force, attacker);
        }

        public void ClientRequestThrow(int index, int count, Vector3 position, Vector3 rotation)
        {
            Server.Send(nameof(ClientRequestThrow), index, count, position, rotation);
        }

        public void ClientRequestDrop(int index, int count, Vector3 position)
        {
            Server.Send(nameof(ClientRequestDrop), index, count, position);
        }

        public void ClientRequestPickUp(Pickup pickup, byte slot)
        {
            Server.Send(nameof(ClientRequestPickUp), pickup, slot);
        }

        public void SendCarUpdate(Vector3 position, Quaternion rotation, Vector3 input, CarDrivingState state)
        {
            Server.Send(nameof(SendCarUpdate), position, rotation, input, state);
        }

        public void SendPassangerUpdate(Vector2 rotation)
        {
            Server.Send(nameof(SendPassangerUpdate), rotation);
        }

        public void SendPlayerUpdate(Vector3 position, Vector2 rotation, Vector3 movement, byte flags, bool isADS)
        {
            Server.Send(nameof(SendPlayerUpdate), position, rotation, movement, flags, isADS);
        }

        public void SendPlayerFireUpdate(FiringMode mode, byte[] payload)
        {
            Server.Send(nameof(SendPlayerFireUpdate), mode, payload);
        }

        public void ClientChangeGear(int[] gear)
        {
            Server.Send(nameof(ClientChangeGear), gear);
        }

        public void ClientRequestHeal(int healItemIndex)
        {
            Server.Send(nameof(ClientRequestHeal), healItemIndex);
        }

        public void ClientChangedWeapon(int first, int second, int third, byte slotFlag, int[] attachments)
        {
            // Takes the same arguments as WeaponHandler.NetworkChangeWeapons: three item indices,
            // a slot flag byte and an attachment array.
            Server.Send(nameof(ClientChangedWeapon), first, second, third, slotFlag, attachments);
        }

        public void ClientRequestSeat(Seat seat, SeatAction action)
        {
            Server.Send(nameof(ClientRequestSeat), seat, action);
        }

        public void ClientSkydivingLand(Vector3 position)
        {
            Server.Send(nameof(ClientSkydivingLand), position);
        }

        public void RipShitUp()
        {
            Server.Send(nameof(RipShitUp));
        }

        public void TranscendToGod()
        {
            Server.Send(nameof(TranscendToGod));
        }
    }
}

/*
 * Checks with xunit facts the rules that a NetworkPlayer keeps. These cover the attachment layout
 * in weapon-change messages, how damage reports push, down or kill a player, how a state
 * correction applies its two flags, how force raises a stand cap, how a remote copy follows
 * position updates and seats, and whether a fire payload survives being read back by a copy. Every
 * fact builds its players with Join and reads results through the MatchTest helpers Sent, Frames,
 * Part and Handler.
 */
using System.Linq;
using Landfall.Network;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that NetworkPlayer's jobs rest on.
/// </summary>
public class NetworkPlayerRuleTests : MatchTest
{
    [Fact]
    public void AttachmentEntriesGoBarrelFirstWithMinusOneForNone()
    {
        GameObject local = Join(0, true);
        Inventory inventory = local.GetComponent<Player>().m_inventory;
        inventory.Equip(WeaponHandler.SpawnWeapon(1), Pickup.EquipSlots.WeaponSlot01);
        inventory.Attach(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Barrel, 10);
        inventory.Equip(WeaponHandler.SpawnWeapon(2), Pickup.EquipSlots.WeaponSlot02);
        inventory.Attach(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Scope, 20);
        local.GetComponent<WeaponHandler>().WeaponChanged(Pickup.EquipSlots.WeaponSlot02);
        inventory.Attach(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Scope, 11);
        inventory.Attach(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Barrel, 21);
        local.GetComponent<WeaponHandler>().WeaponChanged(Pickup.EquipSlots.WeaponSlot02);

        var sent = Sent("ClientChangedWeapon");
        // The fifth argument of each ClientChangedWeapon message holds six ints. Each weapon slot
        // takes a barrel-then-scope pair, with -1 for an empty attachment, and the last two
        // entries stay -1 here. The first message sends 10 and 20, and the second fills the gaps
        // with 11 and 21.
        Assert.Equal(new[] { 10, -1, -1, 20, -1, -1 }, sent[0][4]);
        Assert.Equal(new[] { 10, 11, 21, 20, -1, -1 }, sent[1][4]);
    }

    [Fact]
    public void WasDamagedPushesOnlyForLostHealthAndDownsOnce()
    {
        GameObject local = Join(0, true, 1);
        Join(1, false, 1);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        PlayerDeath death = local.GetComponent<PlayerDeath>();
        TABGPlayerClient client = Handler.GetPlayer(0);

        client.UpdateHealth(120);
        player.WasDamaged(new Vector3(1, 0, 0));
        // Health is raised to 120 before the report, so no health is lost and the hip's rigidbody
        // stays still despite the given direction.
        Assert.Equal(new Vector3(), Part<Hip>(local).GetComponent<Rigidbody>().velocity);

        client.UpdateHealth(0);
        player.WasDamaged();
        // The first drop to zero downs the player instead of killing them, and the client's health
        // is set to 100.
        Assert.True(death.isDown && client.IsDowned && !death.dead);
        Assert.Equal(100, client.Health);

        client.UpdateHealth(0);
        player.WasDamaged();
        // A second drop to zero while already downed kills the player.
        Assert.True(death.dead);
    }

    [Fact]
    public void CorrectStateWithBothFlagsLeavesTheStateAlone()
    {
        GameObject local = Join(0, true);
        PlayerDeath death = local.GetComponent<PlayerDeath>();
        death.GetDowned();
        local.GetComponent<NetworkPlayer>().CorrectState(true, true);
        Assert.True(death.isDown && !death.dead);

        // With both flags false, both the down and dead states are cleared.
        local.GetComponent<NetworkPlayer>().CorrectState(false, false);
        Assert.False(death.isDown || death.dead);
    }

    [Fact]
    public void StandCapOnlyRisesAndIsClampedAtFour()
    {
        GameObject remote = Join(1, false);
        NetworkPlayer player = remote.GetComponent<NetworkPlayer>();
        player.Addforce(0, new Vector3(5000, 0, 0), (byte)ForceMode.Force);
        // A 5000 force puts forceCapTime at its clamp of 4.
        Assert.Equal(4, remote.GetComponent<Standing>().forceCapTime);

        player.Addforce(0, new Vector3(500, 0, 0), (byte)ForceMode.Force);
        // A weaker 500 force leaves the cap at 4 because the cap never lowers.
        Assert.Equal(4, remote.GetComponent<Standing>().forceCapTime);
    }

    [Fact]
    public void RemoteCopyIgnoresStaleStateSnapsWhenFarAndFollowsItsSeat()
    {
        GameObject remote = Join(1, false);
        NetworkPlayer player = remote.GetComponent<NetworkPlayer>();
        TABGPlayerClient client = Handler.GetPlayer(1);
        Transform hip = Part<Hip>(remote).transform;

        client.UpdatePlayer(new Vector3(10, 0, 0), new Vector2(), new Vector3(), 0, false);
        Frames(1, 0.01f);
        Assert.Equal(new Vector3(10, 0, 0), hip.position);
        // The second rigidbody sits half a unit above the hip after one 0.01 s frame.
        Assert.Equal(new Vector3(10, 0.5f, 0), remote.transform.GetComponentsInChildren<Rigidbody>()[1].position);

        client.UpdatePlayer(new Vector3(12, 0, 0), new Vector2(), new Vector3(), 0, false);
        Frames(1, 0.3f);
        // A 2-unit jump arriving over a 0.3 s frame leaves the hip at x = 10.
        Assert.Equal(new Vector3(10, 0, 0), hip.position);

        player.Sit(new GameObject("Seat").AddComponent<Seat>(), SeatAction.GetIn, new Vector3(), new Quaternion());
        Frames(1);
        // Once seated, the client's reported position follows the hip.
        Assert.Equal(hip.position, client.PlayerPosition);
        Assert.ThrowsAny<System.Exception>(() => player.Sit(null, SeatAction.GetIn, new Vector3(), new Quaternion()));
    }

    [Fact]
    public void ShotPayloadIsReadBackByTheCopy()
    {
        GameObject local = Join(0, true);
        GameObject remote = Join(1, false);
        local.GetComponent<NetworkPlayer>().PickupWeapon(WeaponHandler.SpawnWeapon(3), 1);
        Quaternion direction = Quaternion.Euler(10, 20, 0);
        local.GetComponent<InputHandler>().Fire(new ShootDirectionWrapper(new Vector3(1, 2, 3), direction));
        Frames(1);

        object[] fired = Sent("SendPlayerFireUpdate").Single();
        // Element 0 of the payload is cast to FiringMode and element 1 is rebuilt from raw bytes,
        // so position and rotation must survive the byte form exactly.
        remote.GetComponent<NetworkPlayer>().UpdateFireState((FiringMode)fired[0], new ShootDirectionWrapper((byte[])fired[1]));
        ShootWrapper shot = remote.GetComponent<InputHandler>().DidShoot();
        Assert.True(shot.HasDirection);
        Assert.Equal(new Vector3(1, 2, 3), shot.Position);
        Assert.Equal(direction, shot.Direction);
    }
}

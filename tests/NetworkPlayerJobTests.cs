/*
 * Each test drives NetworkPlayer from one of two sides: a local body, joined with isLocal true and
 * usually index 0, whose actions should become requests to the server, or a remote copy whose
 * calls should apply received state to its parts. Outgoing requests are checked by name through
 * Sent, often with Single or a fixed count, which also shows that the same call on a copy sent
 * nothing. Received state is checked on the copy's parts, usually after Frames has run so
 * per-frame easing and sending take place. Angles come back through the stub Quaternion's Euler
 * conversion, hence the two-decimal precision on them.
 */
using System;
using System.Linq;
using Landfall.Network;
using TABG;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of NetworkPlayer, through bodies joined to the match and frames run.
/// </summary>
public class NetworkPlayerJobTests : MatchTest
{
    [Fact]
    public void LocalPlayerSendsStateAtTheSendRateUnlessHaltedOrDead()
    {
        GameObject local = Join(0, true, position: new Vector3(1, 2, 3));
        // Pitch -30 goes into a quaternion and comes back from eulerAngles wrapped into 0..360:
        // (-30 % 360 + 360) % 360 = 330, which is why the look sent later reads 330.
        Part<MouseYLook>(local).transform.eulerAngles = new Vector3(-30, 0, 0);
        Part<RotateByMouseInput>(local).transform.eulerAngles = new Vector3(0, 90, 0);
        InputHandler input = local.GetComponent<InputHandler>();
        input.isWalkingForward = true;
        input.DidJump = true;
        input.IsADS = true;
        input.inputMovementDirection = new Vector3(0, 0, 1);

        // Two 0.03 s frames must give exactly one state update; Single fails on none or on two.
        Frames(2, 0.03f);

        object[] sent = Sent("SendPlayerUpdate").Single();
        Assert.Equal(new Vector3(1, 2, 3), sent[0]);
        Assert.Equal(330, ((Vector2)sent[1]).x, 2);
        Assert.Equal(90, ((Vector2)sent[1]).y, 2);
        // After the look come the movement direction, a flag byte built from the input flags
        // raised above, and a trailing true.
        Assert.Equal(new object[] { new Vector3(0, 0, 1), (byte)0b1000_0001, true }, sent.Skip(2));

        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        // Counting from the one update above: two halted frames add none, one frame after
        // OpenNetwork adds one, and two frames while dead add none, which leaves two.
        player.HaltNetwork();
        Frames(2);
        player.OpenNetwork();
        Frames(1);
        local.GetComponent<PlayerDeath>().dead = true;
        Frames(2);
        Assert.Equal(2, Sent("SendPlayerUpdate").Count);
    }

    [Fact]
    public void DriverSendsTheCarAndEveryOccupantTheLook()
    {
        NetworkPlayer local = Join(0, true).GetComponent<NetworkPlayer>();
        Car car = new GameObject("Car").AddComponent<Car>();
        car.mainRig = new GameObject("Rig").transform;
        car.mainRig.position = new Vector3(5, 0, 5);
        Seat driverSeat = Seat(car, true);
        driverSeat.inputHandler.pressedH = true;
        driverSeat.inputHandler.space = true;

        // Only the local body's seat request reaches the server; the copy's identical request must
        // not, as the Single below shows.
        local.RequestSeat(driverSeat, SeatAction.GetIn);
        Join(1, false).GetComponent<NetworkPlayer>().RequestSeat(driverSeat, SeatAction.GetIn);
        // Sit is what places the body in the seat, which Sitting.seat reflects after it.
        local.Sit(driverSeat, SeatAction.GetIn, new Vector3(), new Quaternion());
        Frames(1);

        Assert.Equal(new object[] { driverSeat, SeatAction.GetIn }, Sent("ClientRequestSeat").Single());
        Assert.Same(driverSeat, local.GetComponent<Sitting>().seat);
        // The car update starts with the rig's position, and the two inputs pressed on the driver
        // seat's CarInputHandler show up as the two driving-state flags; while seated, no plain
        // player update is sent.
        object[] carUpdate = Sent("SendCarUpdate").Single();
        Assert.Equal(new Vector3(5, 0, 5), carUpdate[0]);
        Assert.Equal(CarDrivingState.TokyoDrift | CarDrivingState.Honking, carUpdate[3]);
        Assert.Single(Sent("SendPassangerUpdate"));
        Assert.Empty(Sent("SendPlayerUpdate"));

        // In a passenger seat, which has no input handler, two 0.03 s frames add one passenger
        // update and no car update.
        local.Sit(Seat(car, false), SeatAction.GetIn, new Vector3(), new Quaternion());
        Frames(2, 0.03f);
        Assert.Single(Sent("SendCarUpdate"));
        Assert.Equal(2, Sent("SendPassangerUpdate").Count);

        local.Sit(driverSeat, SeatAction.GetOut, new Vector3(), new Quaternion());
        Assert.Null(local.GetComponent<Sitting>().seat);
    }

    [Fact]
    public void FiredShotsGoOutByFiringMode()
    {
        GameObject local = Join(0, true);
        InputHandler input = local.GetComponent<InputHandler>();
        // Six sends are expected for six firing events, so this fire, made before any weapon is
        // held, gives the first Semi request without a direction.
        input.Fire(null);
        Frames(1);
        Pickup gun = WeaponHandler.SpawnWeapon(3);
        local.GetComponent<NetworkPlayer>().PickupWeapon(gun, 1);
        // A shot with a direction adds the ContainsDirection flag and bytes; 28 equals seven
        // 4-byte floats, the three of the position and the four of the rotation.
        input.Fire(new ShootDirectionWrapper(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0)));
        Frames(1);
        gun.GetComponent<Gun>().currentFireMode = 1;
        input.Fire(null);
        Frames(1);
        // With fire mode 2 the trigger is held for three frames: FullAutoStart goes out once, and
        // the stop that follows the switch to the melee weapon and the release carries the int 3
        // as bytes.
        gun.GetComponent<Gun>().currentFireMode = 2;
        input.IsHoldingFire = true;
        Frames(3);
        local.GetComponent<NetworkPlayer>().PickupWeapon(Melee(), 1);
        input.IsHoldingFire = false;
        Frames(2);
        // With the melee weapon held, the last fire is expected as plain Semi with no payload.
        input.Fire(null);
        Frames(1);

        var fired = Sent("SendPlayerFireUpdate");
        Assert.Equal(new object[] { FiringMode.Semi, null }, fired[0]);
        Assert.Equal(FiringMode.Semi | FiringMode.ContainsDirection, fired[1][0]);
        Assert.Equal(28, ((byte[])fired[1][1]).Length);
        Assert.Equal(new object[] { FiringMode.Burst, null }, fired[2]);
        Assert.Equal(new object[] { FiringMode.FullAutoStart, null }, fired[3]);
        Assert.Equal(new object[] { FiringMode.FullAutoStop, BitConverter.GetBytes(3) }, fired[4]);
        Assert.Equal(new object[] { FiringMode.Semi, null }, fired[5]);
        Assert.Equal(6, fired.Count);
    }

    [Fact]
    public void RemoteCopyEasesTowardReceivedState()
    {
        GameObject remote = Join(1, false);
        TABGPlayerClient client = Handler.GetPlayer(1);
        // The copy gets a position, a look of pitch 20 and yaw 90, a movement direction, a flag
        // byte and a final true, then one 0.05 s frame runs.
        client.UpdatePlayer(new Vector3(2, 1, 0), new Vector2(20, 90), new Vector3(1, 0, 0), 0b1001_0101, true);
        Frames(1);

        // The hip is not set onto the received position but moved only part of the way in that
        // frame.
        Assert.Equal(new Vector3(1, 0.25f, 0), Part<Hip>(remote).transform.position);
        // SpectateHaxRotator takes the received look at once, while the body's yaw turns only
        // partway, strictly between its start and 90.
        Vector3 received = remote.transform.FindChildRecursively("SpectateHaxRotator").eulerAngles;
        Assert.Equal(20, received.x, 2);
        Assert.Equal(90, received.y, 2);
        float yaw = Part<RotateByMouseInput>(remote).transform.eulerAngles.y;
        Assert.InRange(yaw, 1, 89);
        // The asserts expect the flag byte to turn on forward, strafing, crouching and jump, and
        // to leave backward and prone off.
        InputHandler input = remote.GetComponent<InputHandler>();
        Assert.True(input.isWalkingForward && input.isStrafing && !input.isWalkingBackward);
        Assert.True(input.isCrouching && input.DidJump && !input.isProne);
        Assert.Equal(new Vector3(1, 0, 0), input.inputMovementDirection);
        Assert.False(input.IsADS);

        // IsADS stays false on the copy until it is spectated, and turns true after one more
        // frame.
        remote.GetComponent<NetworkPlayer>().StartSpectating();
        Frames(1);
        Assert.True(input.IsADS);
    }

    [Fact]
    public void HitTakenHereIsSentAndDownsOrKills()
    {
        // Both bodies are on team 1, so the local player has a living team-mate when hit.
        GameObject local = Join(0, true, 1);
        GameObject remote = Join(1, false, 1);

        // The extra 1 on the local hit leads to the message naming Player1 as the one who downed
        // it; the copy's hit passes no such value.
        local.GetComponent<PlayerDeath>().TakeDamage(100, new Vector3(), new ForceWrapper(), 1);
        remote.GetComponent<PlayerDeath>().TakeDamage(100, new Vector3(), new ForceWrapper());

        Assert.Equal(0f, Sent("DamageEntity")[0][1]);
        Assert.Equal((byte)1, Sent("DamageEntity")[0][4]);
        Assert.True(local.GetComponent<PlayerDeath>().isDown && Handler.GetPlayer(0).IsDowned);
        Assert.Contains("YOU WERE DOWNED BY Player1", Console.ToString());
        Assert.Contains("YOU DOWNED: Player1", Console.ToString());

        // After Engine.Clear a lone body has no team-mate, and the same 100-point hit kills
        // instead of downing.
        Engine.Clear();
        PlayerDeath alone = Join(0, true).GetComponent<PlayerDeath>();
        alone.TakeDamage(100, new Vector3(), new ForceWrapper());
        Assert.True(alone.dead);
    }

    [Fact]
    public void HealthRegeneratesUntilFullOrDamaged()
    {
        GameObject local = Join(0, true);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        // Health is set to 50 on the handler's record, and WasDamaged carries it over to the body
        // before regeneration starts.
        Handler.GetPlayer(0).UpdateHealth(50);
        player.WasDamaged();
        player.StartRegHealth();
        // Two one-second frames raise the body from 50 to 55; thirty more bring the handler's
        // value to 100 and no higher.
        Frames(2, 1);
        Assert.Equal(55, local.GetComponent<PlayerDeath>().health);
        Frames(30, 1);
        Assert.Equal(100, Handler.GetPlayer(0).Health);

        Handler.GetPlayer(0).UpdateHealth(50);
        player.StartRegHealth();
        // A 1-point hit after StartRegHealth stops regeneration, and the handler's health stays at
        // 50 rather than dropping to 49 or rising.
        local.GetComponent<PlayerDeath>().TakeDamage(1, new Vector3(), new ForceWrapper());
        Frames(2, 1);
        Assert.Equal(50, Handler.GetPlayer(0).Health);
    }

    [Fact]
    public void ReceivedHealthIsAppliedToTheBody()
    {
        GameObject local = Join(0, true);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        PlayerDeath death = local.GetComponent<PlayerDeath>();
        Handler.GetPlayer(0).UpdateHealth(70);
        // WasDamaged copies the handler's 70 into PlayerDeath and pushes the hip along the given
        // direction, from rest to a velocity of (30, 0, 0).
        player.WasDamaged(new Vector3(1, 0, 0));
        Assert.Equal(70, death.health);
        Assert.Equal(new Vector3(30, 0, 0), Part<Hip>(local).GetComponent<Rigidbody>().velocity);

        Handler.GetPlayer(0).UpdateHealth(90);
        player.WasHealed();
        Assert.True(local.GetComponent<Healing>().healed);
        Assert.Equal(90, death.health);

        // The first flag of CorrectState means downed and the second dead; each call leaves only
        // the state it names.
        player.CorrectState(true, false);
        Assert.True(death.isDown && !death.dead);
        player.CorrectState(false, true);
        Assert.True(death.dead && !death.isDown);
    }

    [Fact]
    public void DeathIsReportedOnceAndCopiesDropTheirNetworkPlayer()
    {
        GameObject local = Join(0, true);
        GameObject remote = Join(1, false);
        local.GetComponent<NetworkPlayer>().DieLocal();
        // A second DieLocal on the same body must not send again.
        local.GetComponent<NetworkPlayer>().DieLocal();
        // On a copy, DieLocal prints a warning and sends no KillLocalPlayer.
        remote.GetComponent<NetworkPlayer>().DieLocal();

        Assert.Single(Sent("KillLocalPlayer"));
        Assert.True(Handler.GetPlayer(0).IsDead && local.GetComponent<PlayerDeath>().dead);
        Assert.Contains("Calling DieLocal on remoteplayer", Console.ToString());

        // Die on a copy marks it dead and removes its NetworkPlayer, so GetComponent gives null.
        remote.GetComponent<NetworkPlayer>().Die();
        Assert.True(remote.GetComponent<PlayerDeath>().dead);
        Assert.Null(remote.GetComponent<NetworkPlayer>());

        // StripForRespawn leaves NetworkPlayer on the body but disables it and takes away control.
        local.GetComponent<NetworkPlayer>().StripForRespawn();
        Assert.False(local.GetComponent<NetworkPlayer>().enabled || local.GetComponent<HasControl>().hasControl);
    }

    [Fact]
    public void RevivingIsKeptOnBothBodies()
    {
        GameObject local = Join(0, true, 1);
        GameObject remote = Join(1, false, 1);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        Resurection resurection = local.GetComponent<Resurection>();

        // While reviving, the reviver's Resurection holds the target's hip; once finished, it
        // holds the target's body.
        player.StartReviving(Handler.GetPlayer(1), 50);
        Assert.Same(Part<Hip>(remote).transform, resurection.revivingHip);
        player.FinishedReviving(Handler.GetPlayer(1));
        Assert.Same(remote, resurection.lastRevived);

        player.StartBeingRevived(40);
        Assert.True(resurection.isBeingRevived);
        Assert.Equal(40, resurection.reviveHealth);
        player.StopBeingRevived();
        Assert.False(resurection.isBeingRevived);

        // The 100-point hit downs the local body, since its team-mate is alive; GetRevived stands
        // it up by the next frame, and that frame carries the test's only state update.
        local.GetComponent<PlayerDeath>().TakeDamage(100, new Vector3(), new ForceWrapper());
        player.GetRevived();
        Frames(1);
        Assert.False(local.GetComponent<PlayerDeath>().isDown);
        Assert.Single(Sent("SendPlayerUpdate"));
    }

    [Fact]
    public void ItemRequestsAreSentAndItemsPlaced()
    {
        GameObject local = Join(0, true);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        NetworkPlayer copy = Join(1, false).GetComponent<NetworkPlayer>();
        Pickup gun = WeaponHandler.SpawnWeapon(3);
        // The local body's four requests go out with their arguments as given, the pick-up slot as
        // a byte; the copy's same requests send nothing, as each Single shows.
        player.RequestThrow(3, 1, new Vector3(1, 0, 0), new Vector3());
        player.RequestDrop(4, 2, new Vector3(2, 0, 0));
        player.RequestPickUp(gun, 2);
        player.RequestHeal(9);
        copy.RequestThrow(3, 1, new Vector3(), new Vector3());
        copy.RequestDrop(4, 2, new Vector3());
        copy.RequestPickUp(gun, 2);

        Assert.Equal(new object[] { 3, 1, new Vector3(1, 0, 0), new Vector3() }, Sent("ClientRequestThrow").Single());
        Assert.Equal(new object[] { 4, 2, new Vector3(2, 0, 0) }, Sent("ClientRequestDrop").Single());
        Assert.Equal(new object[] { gun, (byte)2 }, Sent("ClientRequestPickUp").Single());
        Assert.Equal(new object[] { 9 }, Sent("ClientRequestHeal").Single());

        player.PickupWeapon(gun, 2);
        Assert.Same(gun, local.GetComponent<Player>().m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02));
        // ThrowItem places a pickup for item 7 at the given position, turned by the Euler angles
        // (0, 90, 0).
        Pickup thrown = player.ThrowItem(7, 0, 1, new Vector3(4, 0, 0), new Vector3(0, 90, 0));
        Assert.Equal(7, thrown.m_itemIndex);
        Assert.Equal(new Vector3(4, 0, 0), thrown.transform.position);
        Assert.Equal(90, thrown.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void WeaponChangesAreSentAndCopiesTakeThem()
    {
        GameObject local = Join(0, true);
        local.GetComponent<NetworkPlayer>().PickupWeapon(WeaponHandler.SpawnWeapon(3), 1);
        // With dual wielding on, picking up item 4 into slot 2 sends both items 3 and 4 and makes
        // 4 the held item.
        local.GetComponent<WeaponHandler>().isDualWeilding = true;
        local.GetComponent<NetworkPlayer>().PickupWeapon(WeaponHandler.SpawnWeapon(4), 2);

        var sent = Sent("ClientChangedWeapon");
        Assert.Equal(new object[] { 3, -1, -1, (byte)1, new[] { -1, -1, -1, -1, -1, -1 } }, sent[0]);
        Assert.Equal(new object[] { 3, 4, -1, (byte)14 }, sent[1].Take(4));
        Assert.Equal(4, Handler.GetPlayer(0).HeldItemIndex);

        GameObject remote = Join(1, false);
        // The copy takes the change without sending: slot 1 lists only attachment 8, with the -1
        // entries left out, slot 3 stays empty for the third value -1, and item 6 is held.
        remote.GetComponent<NetworkPlayer>().ChangeWeapons(5, 6, -1, 2, new[] { 8, -1, -1, -1, -1, -1 });
        // Replaying a semi shot and a two-frame full-auto run on the copy is expected to leave 27
        // bullets in its right gun.
        remote.GetComponent<NetworkPlayer>().UpdateFireState(FiringMode.Semi, null);
        remote.GetComponent<NetworkPlayer>().UpdateFireState(FiringMode.FullAutoStart, null);
        Frames(2);
        remote.GetComponent<NetworkPlayer>().UpdateFireState(FiringMode.FullAutoStop, null);
        Frames(1);
        Inventory inventory = remote.GetComponent<Player>().m_inventory;
        int[] attached;
        inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01, out attached);
        Assert.Equal(new[] { 8 }, attached);
        Assert.Null(inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03));
        Assert.Equal(6, Handler.GetPlayer(1).HeldItemIndex);
        Assert.Equal(27, remote.GetComponent<WeaponHandler>().rightWeapon.gun.bullets);
        Assert.Equal(2, sent.Count);
    }

    [Fact]
    public void LocalGearIsSentAndCopiesTakeTheirs()
    {
        // Attaching gear on the local body sends the gear indices; on the copy, ChangeGear sets
        // its indices and sends nothing.
        Join(0, true).GetComponent<CharacterGearHandler>().AttachGear(new[] { 1, 2 });
        GameObject remote = Join(1, false);
        remote.GetComponent<NetworkPlayer>().ChangeGear(new[] { 3 });

        Assert.Equal(new object[] { new[] { 1, 2 } }, Sent("ClientChangeGear").Single());
        Assert.Equal(new[] { 3 }, remote.GetComponent<CharacterGearHandler>().GetAllGearIndices());
    }

    [Fact]
    public void EffectsAreSentAndApplied()
    {
        GameObject local = Join(0, true);
        GameObject remote = Join(1, false);
        NetworkPlayer player = local.GetComponent<NetworkPlayer>();
        // A Taser effect goes out as Tase with its 2 as a float, while a plain PlayerEffect sends
        // nothing, as the total of two shows.
        player.DoEffect(new Taser(), 2);
        player.DoEffect(new PlayerEffect(), 2);
        // SendEffect from the local body goes out with 0 as the float; from the copy it sends
        // nothing.
        player.SendEffect(WeaponEffect.Skydiving);
        remote.GetComponent<NetworkPlayer>().SendEffect(WeaponEffect.Skydiving);

        var sent = Sent("ClientDoEffect");
        Assert.Equal(new object[] { (byte)0, WeaponEffect.Tase, 2f }, sent[0]);
        Assert.Equal(new object[] { (byte)0, WeaponEffect.Skydiving, 0f }, sent[1]);
        Assert.Equal(2, sent.Count);

        // Received effects: Tase sets the copy's multiplier to 3, and Skydiving gives the copy's
        // hip an upward velocity of 1 but leaves the local body's hip at rest.
        remote.GetComponent<NetworkPlayer>().AddEffect(WeaponEffect.Tase, 3);
        remote.GetComponent<NetworkPlayer>().AddEffect(WeaponEffect.Skydiving, 1);
        player.AddEffect(WeaponEffect.Skydiving, 1);
        Assert.Equal(3, remote.GetComponent<PhysicsEffects>().taseMultiplier);
        Assert.Equal(Vector3.up, Part<Hip>(remote).GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(), Part<Hip>(local).GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ChatIsShownAndThrown()
    {
        GameObject local = Join(0, true);
        local.GetComponent<NetworkPlayer>().ShowChatMessage("hi");
        // The thrown message becomes an object named by its text, found with GameObject.Find,
        // placed at the position and turned to the look's y as yaw.
        local.GetComponent<NetworkPlayer>().ThrowChatMessage(new Vector3(1, 2, 3), new Vector2(0, 90), "gg");

        Assert.Equal("hi", local.GetComponent<TABGChat>().shownMessage);
        Assert.Contains("hi", Console.ToString());
        Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("gg").transform.position);
        Assert.Equal(90, GameObject.Find("gg").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void ForcesPushTheIndexedRigidbodyAndRaiseTheStandCap()
    {
        GameObject remote = Join(1, false);
        NetworkPlayer player = remote.GetComponent<NetworkPlayer>();
        // Impulse passes through the stub Rigidbody's AddForce unscaled, so 1000 lands on the
        // velocity as is; ForceMode.Force would first be multiplied by the frame time.
        player.Addforce(1, new Vector3(1000, 0, 0), (byte)ForceMode.Impulse);
        // The push at index byte.MaxValue must not reach the torso, whose velocity stays at 1000.
        player.Addforce(byte.MaxValue, new Vector3(5000, 0, 0), (byte)ForceMode.Impulse);
        player.NetworkJump();

        Rigidbody torso = remote.transform.GetComponentsInChildren<Rigidbody>()[1];
        Assert.Equal(1, torso.GetComponent<RigidBodyIndex>().index);
        Assert.Equal(new Vector3(1000, 0, 0), torso.velocity);
        Assert.Equal(2, remote.GetComponent<Standing>().forceCapTime);
        Assert.True(remote.GetComponent<InputHandler>().DidJump);
    }

    [Fact]
    public void TeamMatesNeitherDownNorDeadAreCounted()
    {
        NetworkPlayer local = Join(0, true, 1).GetComponent<NetworkPlayer>();
        Assert.Equal(0, local.GetVeryAliveTeamMateCount());
        Join(1, false, 1);
        Join(2, false, 1);
        Join(3, false, 1);
        Join(4, false, 2);
        // Of the three other team-1 players, one is downed and one dead, and player 4 is on team
        // 2, which leaves one counted.
        Handler.GetPlayer(2).Down();
        Handler.GetPlayer(3).Die();

        Assert.Equal(1, local.GetVeryAliveTeamMateCount());
    }

    [Fact]
    public void SkydivingCopiesFollowLooserAndLandingIsSent()
    {
        GameObject remote = Join(1, false);
        NetworkPlayer player = remote.GetComponent<NetworkPlayer>();
        Transform hip = Part<Hip>(remote).transform;
        player.StartSkydiving();
        // While skydiving, one 0.05 s frame brings the hip only to x 1 toward the received 20;
        // after StopSkydiving, a single frame puts it at 20.
        Handler.GetPlayer(1).UpdatePlayer(new Vector3(20, 0, 0), new Vector2(), new Vector3(), 0, false);
        Frames(1);
        Assert.Equal(1, hip.position.x, 3);

        player.StopSkydiving();
        Frames(1);
        Assert.Equal(20, hip.position.x, 3);

        player.SendSkydivingLand(new Vector3(1, 0, 0));
        Assert.Equal(new object[] { new Vector3(1, 0, 0) }, Sent("ClientSkydivingLand").Single());
    }

    [Fact]
    public void ControlIsSetOnJoinAndLost()
    {
        GameObject local = Join(0, true);
        GameObject remote = Join(1, false);
        Assert.True(local.GetComponent<HasControl>().hasControl);
        Assert.False(remote.GetComponent<HasControl>().hasControl || remote.GetComponent<HasControl>().hasVisualControl);
        Assert.False(Part<IgnoreLocalAxis>(remote).enabled);
        Assert.Same(local.GetComponent<Player>(), Player.localPlayer);

        // GetComponent gives null once a part is out of the body's component list, which the
        // stub's Destroy does for a component.
        local.GetComponent<NetworkPlayer>().LoseControl();
        Assert.Null(local.GetComponent<Player>());
        Assert.Null(local.GetComponent<PlayerDeath>());
        Assert.Null(local.GetComponent<NetworkPlayer>());
    }

    [Fact]
    public void SpectatingTurnsTheCopysCameraOnAndOff()
    {
        GameObject remote = Join(1, false);
        // The post-processing and listener are switched off first, so the asserts show that
        // StartSpectating turns them on.
        Part<UnityEngine.PostProcessing.PostProcessingBehaviour>(remote).enabled = false;
        Part<FMODUnity.StudioListener>(remote).enabled = false;
        remote.GetComponent<NetworkPlayer>().StartSpectating();

        // Part also searches inactive children, so the camera is found whatever its active state.
        Camera camera = Part<Camera>(remote);
        Assert.True(camera.gameObject.activeSelf && camera.enabled);
        Assert.True(Part<UnityEngine.PostProcessing.PostProcessingBehaviour>(remote).enabled);
        Assert.True(Part<FMODUnity.StudioListener>(remote).enabled);
        Assert.True(remote.GetComponent<HasControl>().hasVisualControl);

        remote.GetComponent<NetworkPlayer>().StopSpectating();
        Assert.False(camera.gameObject.activeSelf || camera.enabled);
    }

    [Fact]
    public void PlayerStateRipsAndTranscends()
    {
        NetworkPlayer local = Join(0, true).GetComponent<NetworkPlayer>();
        GameObject remote = Join(1, false);
        // A copy applies the received Buff and Transcend flags, while the local body's GetRiptDawg
        // and TranscendBro each send one request.
        Handler.GetPlayer(1).PlayerState = TABGPlayerState.Buff | TABGPlayerState.Transcend;
        remote.GetComponent<NetworkPlayer>().UpdatePlayerState();
        local.GetRiptDawg();
        local.TranscendBro();

        Assert.True(remote.GetComponent<Gains>().isRipped);
        Assert.True(remote.GetComponent<InteractionHandler>().hasTranscended);
        Assert.Single(Sent("RipShitUp"));
        Assert.Single(Sent("TranscendToGod"));
    }

    [Fact]
    public void SimulatedBodyPlaysBackTheLocalPlayer()
    {
        // The local body stands at x 4 with a SimulateMovementController; the second body is
        // created with the extra true.
        GameObject local = PlayerPrefab.Create("Local", new Vector3(4, 0, 0));
        local.AddComponent<SimulateMovementController>();
        GameObject simulated = PlayerPrefab.Create("Simulated", new Vector3(), true);
        Frames(1);

        // After one frame the simulated hip is expected at x 2, between the origin and the local
        // body at x 4, with no control of its own.
        Assert.Equal(new Vector3(2, 0, 0), Part<Hip>(simulated).transform.position);
        Assert.False(simulated.GetComponent<HasControl>().hasControl);
    }

    /// <summary>
    /// Each seat is parented to the car's transform; only a driver seat gets a CarInputHandler, and
    /// a passenger seat's inputHandler stays unset.
    /// </summary>
    private static Seat Seat(Car car, bool driver)
    {
        Seat seat = new GameObject("Seat").AddComponent<Seat>();
        seat.transform.SetParent(car.transform, true);
        if (driver)
            seat.inputHandler = seat.gameObject.AddComponent<CarInputHandler>();
        return seat;
    }

    private static Pickup Melee()
    {
        // A Weapon component is added to item 9, which gives a held item for the melee case.
        Pickup knife = Pickup.Spawn(9);
        knife.gameObject.AddComponent<Weapon>();
        return knife;
    }
}

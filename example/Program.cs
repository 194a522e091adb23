/*
 * Plays the scenario by hand. It makes a network handler, builds two bodies, and joins Alice as
 * the local player and Bob as a remote one, both on team 1. It then sets Alice's walking input and
 * look angles and steps five frames while pushing her hip, so her outgoing sends can be watched.
 * Afterwards it feeds Bob one received update and steps twelve frames at 60 per second, printing
 * where his hip goes.
 */
using System;
using Landfall.Network;
using UnityEngine;

// Plays the engine's part: builds the bodies, joins them to the match and runs frames.
PhotonServerHandler handler = new GameObject("Network").AddComponent<PhotonServerHandler>();
GameObject local = PlayerPrefab.Create("Alice", new Vector3(0, 1, 0));
GameObject remote = PlayerPrefab.Create("Bob", new Vector3(10, 1, 0));
handler.PlayerJoined(0, "Alice", 1, local, true);
TABGPlayerClient bob = handler.PlayerJoined(1, "Bob", 1, remote, false);

InputHandler input = local.GetComponent<InputHandler>();
input.isWalkingForward = true;
input.inputMovementDirection = new Vector3(0, 0, 1);
local.transform.GetComponentInChildren<MouseYLook>().transform.eulerAngles = new Vector3(20, 0, 0);
local.transform.GetComponentInChildren<RotateByMouseInput>().transform.eulerAngles = new Vector3(0, 90, 0);
Rigidbody localHip = local.transform.GetComponentInChildren<Hip>().GetComponent<Rigidbody>();

Console.WriteLine("Alice walks forward; the server gets:");
for (int i = 0; i < 5; i++)
{
    // Each frame asks for 0.25 more along z, so five frames ask for 1.25 in all.
    localHip.MovePosition(localHip.position + new Vector3(0, 0, 0.25f));
    Engine.RunFrame(0.05f);
}

Console.WriteLine("Bob's update arrives at (12, 1, 0); his body follows:");
bob.UpdatePlayer(new Vector3(12, 1, 0), new Vector2(0, 45), new Vector3(1, 0, 0), 1, false);
for (int i = 0; i < 12; i++)
{
    Engine.RunFrame(1f / 60);
    Console.WriteLine("Bob's hip " + bob.PlayerHip.position);
}

/*
 * Each test calls Engine.Clear, puts a PhotonServerHandler on a new object and captures console
 * output for asserts. Engine's scene list and the console writer are static, so the assembly
 * attribute runs tests one at a time. Join adds bodies, Frames moves time, and Sent reads back
 * what the client sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Landfall.Network;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a clean scene with a match, and joins bodies as the example does.
/// </summary>
public abstract class MatchTest
{
    protected readonly PhotonServerHandler Handler;
    protected readonly StringWriter Console = new StringWriter();

    protected MatchTest()
    {
        Engine.Clear();
        // The Console field hides System.Console inside this class, hence the full name.
        System.Console.SetOut(Console);
        Handler = new GameObject("Network").AddComponent<PhotonServerHandler>();
    }

    protected GameObject Join(byte index, bool isLocal, byte team = 0, Vector3 position = new Vector3())
    {
        GameObject body = PlayerPrefab.Create("Player" + index, position);
        Handler.PlayerJoined(index, "Player" + index, team, body, isLocal);
        return body;
    }

    protected List<object[]> Sent(string request)
    {
        // A new list is built on each call, in send order, so requests sent after the call are not
        // in it.
        return Handler.Server.Requests.Where(r => r.Name == request).Select(r => r.Values).ToList();
    }

    protected static void Frames(int count, float deltaTime = 0.05f)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame(deltaTime);
    }

    protected static T Part<T>(GameObject body)
    {
        return body.transform.GetComponentInChildren<T>(true);
    }
}

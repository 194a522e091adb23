/*
 * Builds a player body as a tree of empty GameObjects under one root, standing in for the engine's
 * prefab. The hip and torso carry rigidbodies, a rotation node holds the arms and look nodes, and
 * a spectate node and an inactive camera hang off the root; the player components then go on the
 * root itself. Part places each child at a world position before parenting it, so each keeps its
 * given offset. The simulate flag is written into NetworkPlayer by reflection once all components
 * exist.
 */
using System.Reflection;
using FMODUnity;
using Landfall.Network;
using TABG;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Assembles a player body as the engine would instantiate the player prefab.
/// </summary>
public static class PlayerPrefab
{
    public static GameObject Create(string name, Vector3 position, bool simulate = false)
    {
        GameObject body = new GameObject(name);
        body.transform.position = position;

        // The Rigidbody goes on the Hip's own GameObject; PhotonServerHandler, PlayerDeath and
        // Program find the hip by its Hip component and use this Rigidbody.
        Part("Hip", body, position).AddComponent<Hip>().gameObject.AddComponent<Rigidbody>();
        Part("Torso", body, position + Vector3.up * 0.5f).AddComponent<Rigidbody>();
        GameObject rotation = Part("Rotation", body, position);
        rotation.AddComponent<RotateByMouseInput>();
        Part("Arms", rotation, position).AddComponent<IgnoreLocalAxis>();
        Part("Look", rotation, position).AddComponent<MouseYLook>();
        Part("SpectateHaxRotator", body, position);
        GameObject camera = Part("Camera", body, position);
        // Inactive, so GetComponentInChildren calls without includeInactive skip this node and its
        // components.
        camera.SetActive(false);
        camera.AddComponent<PlayerCamera>();
        camera.AddComponent<Camera>();
        camera.AddComponent<PostProcessingBehaviour>();
        camera.AddComponent<StudioListener>();

        body.AddComponent<HasControl>();
        body.AddComponent<Player>();
        body.AddComponent<InputHandler>();
        body.AddComponent<WeaponHandler>();
        body.AddComponent<InteractionHandler>();
        body.AddComponent<PlayerDeath>();
        body.AddComponent<Resurection>();
        body.AddComponent<TABGChat>();
        body.AddComponent<CharacterGearHandler>();
        body.AddComponent<Healing>();
        body.AddComponent<Standing>();
        body.AddComponent<Sitting>();
        body.AddComponent<Skydiving>();
        body.AddComponent<PhysicsEffects>();
        body.AddComponent<Gains>();
        NetworkPlayer networkPlayer = body.AddComponent<NetworkPlayer>();
        // m_SIMULATE is a non-public instance field, reached by reflection; if the name matched no
        // field, GetField would return null and SetValue would throw a NullReferenceException.
        typeof(NetworkPlayer).GetField("m_SIMULATE", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(networkPlayer, simulate);
        return body;
    }

    private static GameObject Part(string name, GameObject parent, Vector3 position)
    {
        GameObject part = new GameObject(name);
        part.transform.position = position;
        // With worldPositionStays true, the position set just above is kept whatever the parent's
        // position, e.g. the torso stays at position plus (0, 0.5, 0).
        part.transform.SetParent(parent.transform, true);
        return part;
    }
}

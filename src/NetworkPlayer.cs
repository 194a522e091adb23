/*
 * Keeps one player character in step with the network. When this client controls the player (set
 * in GetControl), Update adds up frame time, and once 1/20 s has built up SendUpdate sends hip
 * position, look rotation, packed movement bits, ADS state and fire events, or car and passenger
 * data, to the PhotonServerHandler. For a remote player, Update and LateUpdate read the state last
 * received into TABGPlayerClient, move every child rigidbody toward the reported position and
 * replay the decoded input through InputHandler. The public methods are entry points for network
 * events such as damage, healing, revives, seats, weapons, gear, effects and spectating, and they
 * pass each one to a sibling component. Awake must resolve references before it registers
 * listeners, and Update and LateUpdate do nothing until GetControl or simulate-mode Start sets
 * m_inited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FMODUnity;
using TABG;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.PostProcessing;

namespace Landfall.Network
{
    /// <summary>
    /// Expects HasControl, InputHandler, PlayerDeath, WeaponHandler, CharacterGearHandler and the
    /// other components looked up in InitReferences to be on the same GameObject or its children,
    /// because Awake dereferences them without null checks.
    /// </summary>
    public class NetworkPlayer : MonoBehaviour
    {
        /// <summary>
        /// When set in the inspector, Start binds this object to
        /// SimulateMovementController.LocalPlayer and plays it back like a remote player, without a
        /// network manager.
        /// </summary>
        [SerializeField] private bool m_SIMULATE;
        /// <summary>
        /// Copied from TABGPlayerClient.PlayerIndex in GetControl, so it reads 0 until that call.
        /// </summary>
        public byte Index { get { return m_Index; } }


        /// <summary>
        /// Divided into 1 in Awake to give m_SendRate, which is 0.05 s between outgoing updates.
        /// </summary>
        private readonly int MSG_PER_SECOND = 20;
        private float m_SendRate;
        /// <summary>
        /// Seconds since the last sent update. It is cleared only at the end of a SendUpdate that
        /// completes, so it keeps growing while sending is halted or the player is dead.
        /// </summary>
        private float m_Counter;
        private Vector3 m_Position;
        private Transform m_Hip;
        private Transform m_Yrot;
        private Transform m_Xrot;
        private Transform m_SpectateHaxRotator;
        /// <summary>
        /// Both lerp speeds are rewritten on every remote frame in ApplyRemoteUpdates, so any value
        /// set elsewhere is lost.
        /// </summary>
        private float m_LerpSpeedY;
        private float m_LerpSpeedXZ;
        private PhotonServerHandler m_NetworkManager;
        private TABGPlayerClient m_Player;
        private byte m_Index;
        private HasControl m_ControlObject;
        private InputHandler m_InputHandler;
        private PlayerDeath m_PlayerDeath;
        private Resurection m_Resurection;
        private TABGChat m_ChatHandler;
        private InteractionHandler m_InteractionHandler;
        private WeaponHandler m_Weaponhandler;
        private CharacterGearHandler m_GearHandler;
        private Healing m_Healing;
        private Standing m_Standing;
        /// <summary>
        /// Array position equals the byte given to each body's RigidBodyIndex, which lets Addforce
        /// resolve the network rig index straight into this array.
        /// </summary>
        private Rigidbody[] m_Rigidbodies;

        private Transform m_Camera;

        private Sitting m_Sitting;

        private Car m_CurrentCar;
        private Seat m_CurrentSeat;

        private bool m_IsDriving;
        private bool m_IsInsideCar;

        /// <summary>
        /// Toggled by HaltNetwork and OpenNetwork. While false, the local player keeps simulating
        /// but sends no movement packets.
        /// </summary>
        private bool m_SendPackages = true;

        /// <summary>
        /// Gates Update and LateUpdate. It is cleared when OnDamaged finds the player dead and set
        /// again by GetRevived.
        /// </summary>
        private bool m_inited;

        private bool m_HasControl;

        private bool m_IsSkydiving;

        /// <summary>
        /// Only while this player is being spectated does ApplyRemoteUpdates copy the received ADS
        /// state into the input handler.
        /// </summary>
        private bool m_IsSpectatingThis;

        /// <summary>
        /// Set by StartRegHealth. Cleared by any damage and by Update once health reaches 100.
        /// </summary>
        private bool m_ReggingHealth;

        /// <summary>
        /// Full-auto bookkeeping: a single start message when the trigger is pulled and a stop
        /// message carrying the shots fired, worked out from the ammo count of the gun held at
        /// start.
        /// </summary>
        private bool m_IsCurrentlyFullAuto;
        private int m_AmmoWhenStartedFullAuto;
        private Gun m_FullAutoGun;

        [SerializeField] private int m_chunkX;
        [SerializeField] private int m_chunkY;
        [SerializeField] private float m_positionCheckTime = 0.5f;

        private void Awake()
        {
            m_SendRate = 1.0f / MSG_PER_SECOND;

            // Order matters, because InitListeners subscribes through m_Weaponhandler and
            // m_GearHandler, which InitReferences fills.
            InitReferences();
            InitListeners();
        }

        private void Start()
        {
            if (m_SIMULATE)
            {
                m_Player = SimulateMovementController.LocalPlayer;
                GetComponent<HasControl>().ChangeControl(false);
                m_inited = true;
                m_HasControl = false;
                // The simulated damage handler is empty, so damage in simulate mode never reaches
                // the network or the downing logic in OnDamaged.
                m_PlayerDeath.AddOnDamageEvent(OnSimulatedDamaged);
            }
        }

        private void InitReferences()
        {
            // These lookups throw if the matching component is missing. The camera lookup passes
            // true, so it also finds an inactive camera object.
            m_Hip = GetComponentInChildren<Hip>().transform;
            m_Yrot = GetComponentInChildren<MouseYLook>().transform;
            m_Xrot = GetComponentInChildren<RotateByMouseInput>().transform;
            m_Camera = GetComponentInChildren<PlayerCamera>(true).transform;
            // Used only as a scratch transform that turns received euler angles into a rotation
            // for lerping.
            m_SpectateHaxRotator = transform.FindChildRecursively("SpectateHaxRotator");
            m_InputHandler = GetComponent<InputHandler>();
            m_PlayerDeath = GetComponent<PlayerDeath>();
            m_Sitting = GetComponent<Sitting>();
            m_Resurection = GetComponent<Resurection>();
            m_ChatHandler = GetComponent<TABGChat>();
            m_InteractionHandler = GetComponent<InteractionHandler>();
            m_Weaponhandler = GetComponent<WeaponHandler>();
            m_GearHandler = GetComponent<CharacterGearHandler>();
            m_Healing = GetComponent<Healing>();
            m_Standing = GetComponent<Standing>();
            m_ControlObject = GetComponent<HasControl>();

            InitRigidbodies();
        }

        private void DisableUnwantedThings()
        {
            // Searches inactive children too, then turns the component off on remote proxies so
            // their look rotation follows network data.
            IgnoreLocalAxis axis = m_Xrot.GetComponentInChildren<IgnoreLocalAxis>(true);
            if (axis)
                axis.enabled = false;
        }

        private void InitRigidbodies()
        {
            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            int count = rigidbodies.Length;
            m_Rigidbodies = new Rigidbody[count];

            // The counter is a byte so the index given to RigidBodyIndex has the same type as the
            // rig index Addforce receives.
            for (byte i = 0; i < count; i++)
            {
                Rigidbody rigidbody = rigidbodies[i];
                rigidbody.gameObject.FetchComponent<RigidBodyIndex>().Init(i);
                m_Rigidbodies[i] = rigidbody;
            }
        }

        private void InitListeners()
        {
            m_Weaponhandler.AddOnChangedWeaponAction(OnWeaponChanged);
            m_GearHandler.AddOnAttachedGearAction(OnChangedGear);
        }


        /// <summary>
        /// Called by the network layer when a player is spawned. control is true only for the
        /// player this client drives, and that value decides between sending in Update and
        /// playback.
        /// </summary>
        public void GetControl(PhotonServerHandler manager, bool control, TABGPlayerClient player)
        {
            m_Player = player;
            m_Index = m_Player.PlayerIndex;

            m_ControlObject.ChangeControl(control);


            m_NetworkManager = manager;

            m_inited = true;

            m_HasControl = control;

            // Damage is reported to the server through OnDamaged for local and remote characters
            // alike once this runs.
            m_PlayerDeath.AddOnDamageEvent(OnDamaged);

            GetComponent<Player>().Initialize(control);

            // Remote proxies lose input-driven look correction and visual control, so only network
            // data moves them.
            if (!control)
            {
                DisableUnwantedThings();
                m_ControlObject.ChangeVisualControl(visualControl: false);
            }
        }

        private void Update()
        {
            if (!m_inited)
                return;

            // Each instance either sends or receives in a frame, never both.
            if (m_HasControl)
                TickSendCounter();
            else
                ApplyRemoteUpdates();

            // Regeneration adds 2.5 health per second. At 60 fps that is about 0.042 per frame, so
            // 50 to 100 takes about 20 s. The check reads health before the increment, so the
            // final value can pass 100 a little, for example 99.99 to about 100.03.
            if (m_ReggingHealth)
            {
                float health = m_Player.Health;

                if (health >= 100)
                {
                    m_ReggingHealth = false;
                    return;
                }

                health += 2.5f * Time.deltaTime;
                // The value goes to both the network client record and PlayerDeath so they stay
                // equal.
                m_Player.UpdateHealth(health);
                m_PlayerDeath.AssignNewHealth(health);
            }
        }

        public void DoEffect(PlayerEffect effect, float multiplier)
        {
            // Only Taser effects are forwarded. Other PlayerEffect types are ignored here.
            if (effect is Taser)
            {
                m_NetworkManager.ClientDoEffect(m_Index, WeaponEffect.Tase, multiplier);
            }
        }

        public void ShowChatMessage(string message)
        {
            m_ChatHandler.NetworkShowChatMessage(message);
        }

        public void UpdateFireState(FiringMode mode, ShootDirectionWrapper wrap)
        {
            m_InputHandler.NetworkShoot(mode, wrap);
        }

        /// <summary>
        /// Runs after PlayerDeath has applied damage, so health is already the new value.
        /// specificAttacker equal to byte.MaxValue means no known attacker, and any damage stops
        /// regeneration.
        /// </summary>
        private void OnDamaged(Vector3 dir, ForceWrapper forceWrap, byte specificAttacker = byte.MaxValue)
        {
            float health = m_PlayerDeath.health;
            m_NetworkManager.DamageEntity(m_Index, health, dir, forceWrap, specificAttacker);
            m_ReggingHealth = false;
            if (YaBoyMileyCyrus.scramble && health <= 0.01f)
            {
                m_NetworkManager.ShowDownEvent("AHHHHHHHHHHHHHH SHITTTTTTTTTTTTTTTTTTTTTTTTTTTTTT NIGGGGAAA");
                m_Player.UpdateHealth(100);
                Player.localPlayer.GetComponent<Skydiving>().Launch(Vector3.up * 100);
            }
            else
            if (health <= 0 && !m_PlayerDeath.isDown)
            {
                // Kill(false) either kills outright, which stops all updates by clearing m_inited,
                // or downs the player. A downed local victim sees who downed them or a self-down
                // message. On a remote player's object the local client sees that player's name.
                m_PlayerDeath.Kill(false);
                if (m_PlayerDeath.dead)
                {
                    m_inited = false;
                }
                else if (m_PlayerDeath.isDown)
                {
                    m_Player.Down();
                    if (m_HasControl)
                    {
                        if (specificAttacker != byte.MaxValue)
                        {
                            TABGPlayerClient player = m_NetworkManager.GetPlayer(specificAttacker);
                            m_NetworkManager.ShowDownEvent("YOU WERE DOWNED BY " + player.PlayerName);
                        }
                        else
                        {
                            m_NetworkManager.ShowDownEvent("YOU DOWNED: YOURSELF!");
                        }
                    }
                    else
                    {
                        m_NetworkManager.ShowDownEvent("YOU DOWNED: " + m_Player.PlayerName);
                    }
                }
            }
        }

        private void OnSimulatedDamaged(Vector3 dir, ForceWrapper wrapper, byte specificAttacker)
        {
        }

        /// <summary>
        /// Reads from TABGPlayerClient the state the network layer last stored and drives the
        /// ragdoll toward it.
        /// </summary>
        private void ApplyRemoteUpdates()
        {
            //Check if we didn't get an update for awhile
            if (m_Player.TimeSinceLastPackage() > 0.2f)
                return;

            //Rotate the main player body
            Vector2 rot = m_Player.PlayerRotation;

            // rot.x is pitch and rot.y is yaw, in the same order SendUpdate packs them. The lerp
            // factor is deltaTime*4, about 0.067 per frame at 60 fps.
            m_SpectateHaxRotator.eulerAngles = new Vector3(rot.x, rot.y, 0);
            m_Xrot.rotation = Quaternion.Lerp(m_Xrot.rotation, m_SpectateHaxRotator.rotation, Time.deltaTime * 4);

            // In a car the body rides with the seat, and LateUpdate copies the hip position back
            // instead.
            if (m_IsInsideCar)
                return;

            // Skydiving uses slow factors of 1. On the ground XZ uses 10 and Y uses 5, so at 60
            // fps about 17% of the horizontal gap and 8% of the vertical gap close each frame.
            if (m_IsSkydiving)
            {
                m_LerpSpeedY = 1;
                m_LerpSpeedXZ = 1;
            }
            else
            {
                m_LerpSpeedY = 5;
                m_LerpSpeedXZ = 10;
            }

            //Update where the hip should go
            Vector3 stepXZ = Vector3.Lerp(m_Hip.position, m_Player.PlayerPosition, Time.deltaTime * m_LerpSpeedXZ);
            Vector3 stepY = Vector3.Lerp(m_Hip.position, m_Player.PlayerPosition, Time.deltaTime * m_LerpSpeedY);

            // Takes horizontal movement from the faster lerp and vertical from the slower one,
            // which gives this frame's offset for the whole body.
            Vector3 dir = new Vector3(stepXZ.x, stepY.y, stepXZ.z) - m_Hip.position;

            // The move is skipped only when simulating while downed. Every rigidbody gets the same
            // offset, so the ragdoll keeps its pose while it travels.
            if (!m_SIMULATE || !m_PlayerDeath.isDown)
            {
                Rigidbody[] rbds = GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody rbd in rbds)
                    rbd.MovePosition(rbd.position + dir);
            }

            //Update the player input
            //Check every movement input flag
            byte networkFlags = m_Player.MovementType;

            // Bit layout matches SendUpdate: 0 forward, 1 backward, 2 strafe, 3 sprint, 4 crouch,
            // 5 prone, 7 jump. Bit 6 is sent but not read here.
            bool walkingForward = networkFlags.IsBitSet(0);
            bool walkingBackwards = networkFlags.IsBitSet(1);
            bool strafing = networkFlags.IsBitSet(2);
            bool sprinting = networkFlags.IsBitSet(3);
            bool jumpFlag = networkFlags.IsBitSet(7);
            bool crouch = networkFlags.IsBitSet(4);
            bool prone = networkFlags.IsBitSet(5);

            m_InputHandler.SetMovementFlags(isWalkingForward: walkingForward,
                isWalkingBackwards: walkingBackwards, isStrafing: strafing, wantToSprint: sprinting, wantsToJump: jumpFlag, isCrouching: crouch, isProne: prone);

            m_InputHandler.ChangeMovementVector(m_Player.MovementDirection);

            if (m_IsSpectatingThis)
            {
                m_InputHandler.ChangeADSState(m_Player.IsADS);
            }
        }

        /// <summary>
        /// For remote proxies only, this runs after Update's lerp and corrects large drift.
        /// </summary>
        private void LateUpdate()
        {
            if (!m_inited)
                return;

            if (!m_HasControl)
            {
                if (m_IsInsideCar)
                {
                    // Inside a car the physics position is taken as truth and written back to the
                    // client record, so PlayerPosition follows the car.
                    m_Player.UpdatePosition(m_Hip.position);
                    return;
                }

                if (m_Player.TimeSinceLastPackage() > 0.2f)
                {
                    return;
                }

                // Snap thresholds are 5 m on foot and 50 m while skydiving. For example, a hip 8 m
                // from the reported position on foot moves the whole rig by the full 8 m offset in
                // one step.
                if (Vector3.Distance(m_Hip.position, m_Player.PlayerPosition) > (!m_IsSkydiving ? 5f : 50f))
                {
                    Vector3 dir = m_Player.PlayerPosition - m_Hip.position;

                    Rigidbody[] rbds = GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody rbd in rbds)
                        rbd.MovePosition(rbd.position + dir);
                }
            }
        }

        public void RequestThrow(int index, int count, Vector3 pos, Vector3 rot)
        {
            // Request methods do nothing on remote proxies, so only the controlling client sends
            // item requests.
            if (!m_HasControl)
                return;
            m_NetworkManager.ClientRequestThrow(index, count, pos, rot);
        }

        public void RequestDrop(int index, int count, Vector3 pos)
        {
            if (!m_HasControl)
                return;

            m_NetworkManager.ClientRequestDrop(index, count, pos);
        }


        public void RequestPickUp(Pickup gun, byte slot)
        {
            if (!m_HasControl)
                return;
            m_NetworkManager.ClientRequestPickUp(gun, slot);
        }

        public void SendEffect(WeaponEffect w)
        {
            if (!m_HasControl)
                return;
            m_NetworkManager.ClientDoEffect(m_Index, w, 0f);
        }

        public void PickupWeapon(Pickup gun, byte slot)
        {
            // Applies a pickup the server confirmed, casting the network slot byte to EquipSlots.
            m_InteractionHandler.PickUp(gun, true, (Pickup.EquipSlots)slot, -1);
        }

        /// <summary>
        /// GetIn caches the seat and its parent Car, and marks driving when the seat has an input
        /// handler. GetOut clears all four fields. Every action is then passed to Sitting.
        /// </summary>
        public void Sit(Seat s, SeatAction a, Vector3 carPosExtra, Quaternion carRotExtra)
        {
            if (a == SeatAction.GetIn)
            {
                // Getting in requires a seat, because the car lookup and the driver check
                // dereference it.
                if (s == null) throw new Exception("Player wants to sit in a null seat!");
                m_IsInsideCar = true;
                m_CurrentSeat = s;
                m_CurrentCar = s.GetComponentInParent<Car>();
                m_IsDriving = s.inputHandler != null;
            }
            else if (a == SeatAction.GetOut)
            {
                m_CurrentCar = null;
                m_IsDriving = false;
                m_IsInsideCar = false;
                m_CurrentSeat = null;
            }

            m_Sitting.NetworkForceSit(s, a);
        }

        /// <summary>
        /// Captures the car before ResetCar, then places the realigned root at the given pose. It
        /// requires m_CurrentCar to be set.
        /// </summary>
        private void AdjustCar(Vector3 carPos, Quaternion carRot)
        {
            Car c = m_CurrentCar;
            ResetCar();
            c.transform.position = carPos;
            c.transform.rotation = carRot;
        }

        /// <summary>
        /// Moves the car root onto mainRig's pose while leaving each child where it is in the
        /// world.
        /// </summary>
        private void ResetCar()
        {
            Transform[] children = new Transform[m_CurrentCar.transform.childCount];

            // Children are collected first, because unparenting changes childCount and the child
            // indices while the loop runs.
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = m_CurrentCar.transform.GetChild(i);
            }

            for (int i = 0; i < children.Length; i++)
            {
                // Passing true keeps world position and rotation, so only the root moves when it
                // is repositioned.
                children[i].SetParent(null, true);
            }

            m_CurrentCar.transform.position = m_CurrentCar.mainRig.position;
            m_CurrentCar.transform.rotation = m_CurrentCar.mainRig.rotation;

            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetParent(m_CurrentCar.transform, true);
            }
        }

        private void TickSendCounter()
        {
            // The counter is cleared only in SendUpdate. After OpenNetwork the built-up time sends
            // on the first frame.
            m_Counter += Time.deltaTime;

            if (m_Counter >= m_SendRate && m_SendPackages)
                SendUpdate();
        }

        private void SendUpdate()
        {
            //Check if we are dead
            if (m_PlayerDeath.dead)
                return;

            // In a car, the driver sends the car rig pose, steering input and horn and drift
            // flags. Every occupant sends look rotation and shooting.
            if (m_IsInsideCar)
            {
                //Send where the car is
                if (m_IsDriving)
                {
                    Vector3 carPos = m_CurrentCar.mainRig.position;
                    Quaternion carRot = m_CurrentCar.mainRig.transform.rotation;
                    Vector3 movement = m_CurrentSeat.inputHandler.inputDirection;
                    bool honking = m_CurrentSeat.inputHandler.pressedH;
                    bool drifting = m_CurrentSeat.inputHandler.space;
                    // Flags are combined, so drifting while honking sends both bits in one value.
                    CarDrivingState state = CarDrivingState.None;
                    if (drifting)
                        state |= CarDrivingState.TokyoDrift;
                    if (honking)
                        state |= CarDrivingState.Honking;
                    m_NetworkManager.SendCarUpdate(carPos, carRot, movement, state);
                }

                // Pitch is taken from m_Yrot's x angle and yaw from m_Xrot's y angle.
                Vector2 rot = new Vector2(m_Yrot.rotation.eulerAngles.x, m_Xrot.rotation.eulerAngles.y);
                m_NetworkManager.SendPassangerUpdate(rot);
                HandleShooting();
            }
            else //This is the default send update; the player is either standing in the world, or sliding, or walking (but not inside a vehicle)
            {
                //Send the player input update here; input vector, ADS state, and player rotation
                //Gather variabels

                //ADS state
                //True if the player wants to ADS, false if not
                bool ADSState = m_InputHandler.IsADS;

                //Movement input vector
                //Vector3 representing the current movement input of the player
                Vector3 movementInputVector = m_InputHandler.inputMovementDirection;

                //Movement input flags
                //Flags representing keys being pressed
                byte networkFlags = 0x00;

                // Each held input sets one bit. For example, forward plus sprint plus crouch sets
                // bits 0, 3 and 4, which gives 25.
                if (m_InputHandler.isWalkingForward)
                {
                    networkFlags = networkFlags.SetBit(0);
                }

                if (m_InputHandler.isWalkingBackward)
                {
                    networkFlags = networkFlags.SetBit(1);
                }

                if (m_InputHandler.isStrafing)
                {
                    networkFlags = networkFlags.SetBit(2);
                }

                if (m_InputHandler.isSpringting)
                {
                    networkFlags = networkFlags.SetBit(3);
                }

                if (m_InputHandler.isCrouching)
                {
                    networkFlags = networkFlags.SetBit(4);
                }

                if (m_InputHandler.isProne)
                {
                    networkFlags = networkFlags.SetBit(5);
                }

                if (m_InputHandler.IsGMode)
                {
                    networkFlags = networkFlags.SetBit(6);
                }

                if (m_InputHandler.DidJump)
                {
                    networkFlags = networkFlags.SetBit(7);
                }

                //Player Rotation
                //Vector2 containing the Xrot and Yrot of the player, this information is sent to the server, from where it will be distributed
                //This information will later be retreived, converted into the player rotation, and applied during playback
                Vector2 rot = new Vector2(m_Yrot.rotation.eulerAngles.x, m_Xrot.rotation.eulerAngles.y);

                // Sends the hip position, not the root transform, because the hip is what moves
                // with the ragdoll and what remote playback lerps.
                m_NetworkManager.SendPlayerUpdate(m_Hip.position, rot, movementInputVector, networkFlags, ADSState);

                HandleShooting();
            }

            // Reached for both car and on-foot paths, so the 0.05 s interval restarts only after a
            // packet has gone out.
            ResetCounter();
        }

        /// <summary>
        /// DidShoot returns a wrapper only when a shot happened since the last tick. Otherwise this
        /// method checks whether a running full-auto burst has ended.
        /// </summary>
        private void HandleShooting()
        {
            ShootWrapper shootUpdate = m_InputHandler.DidShoot();
            if (shootUpdate != null)
            {
                if (m_Weaponhandler.rightWeapon == null)
                {
                    // Without a right-hand weapon it still sends a plain semi shot with no
                    // payload.
                    m_NetworkManager.SendPlayerFireUpdate(FiringMode.Semi, null);
                    return;
                }
                //Did shoot!
                if (shootUpdate.WeaponType == WeaponType.Ranged)
                {
                    int mode = m_Weaponhandler.rightWeapon.gun.currentFireMode;
                    if (mode == 0) //Semi
                    {
                        // The payload stays empty unless a direction is present. Then it is 28
                        // bytes: seven 4-byte floats, position xyz followed by the rotation xyzw,
                        // written little-endian by BinaryWriter.
                        byte[] value = new byte[0];

                        if (shootUpdate.HasDirection)
                        {
                            value = new byte[28];
                            using (MemoryStream ms = new MemoryStream(value))
                            {
                                using (BinaryWriter w = new BinaryWriter(ms))
                                {
                                    w.Write(shootUpdate.Position.x);
                                    w.Write(shootUpdate.Position.y);
                                    w.Write(shootUpdate.Position.z);
                                    w.Write(shootUpdate.Direction.x);
                                    w.Write(shootUpdate.Direction.y);
                                    w.Write(shootUpdate.Direction.z);
                                    w.Write(shootUpdate.Direction.w);
                                }
                            }
                        }

                        FiringMode firingMode = FiringMode.Semi;

                        if (shootUpdate.HasDirection)
                        {
                            // The ContainsDirection flag tells receivers that the 28-byte payload
                            // follows.
                            firingMode |= FiringMode.ContainsDirection;
                        }

                        m_NetworkManager.SendPlayerFireUpdate(firingMode, value);
                    }
                    else if (mode == 1) //Burst
                    {
                        m_NetworkManager.SendPlayerFireUpdate(FiringMode.Burst, null);
                    }
                    else if (mode == 2 && !m_IsCurrentlyFullAuto) //FullAuto
                    {
                        // Sent only on the first shot of a burst. Later shots are ignored until
                        // the stop message clears the flag.
                        m_NetworkManager.SendPlayerFireUpdate(FiringMode.FullAutoStart, null);
                        m_IsCurrentlyFullAuto = true;
                        m_FullAutoGun = m_Weaponhandler.rightWeapon.gun;
                        // Adds one for the shot already taken this tick. For example, 29 left
                        // after the first shot records 30, and releasing at 20 reports 10 shots.
                        m_AmmoWhenStartedFullAuto = m_FullAutoGun.bullets + 1;
                    }
                }
                else if (shootUpdate.WeaponType == WeaponType.Melee)
                {
                    m_NetworkManager.SendPlayerFireUpdate(FiringMode.Semi, null);
                }
            }
            else
            {
                // The stop message is sent when fire is released, with the shot count as a 4-byte
                // int from BitConverter.
                if (m_IsCurrentlyFullAuto && !m_InputHandler.IsHoldingFire)
                {
                    int ammoToNow = m_FullAutoGun.bullets;

                    byte[] val = BitConverter.GetBytes(m_AmmoWhenStartedFullAuto - ammoToNow);

                    m_NetworkManager.SendPlayerFireUpdate(FiringMode.FullAutoStop, val);
                    //Send the amount of bullets fired this burst
                    m_IsCurrentlyFullAuto = false;
                }
            }
        }

        private void ResetCounter()
        {
            m_Counter = 0f;
        }

        private void OnChangedGear()
        {
            // Gear changes from remote proxies are not echoed back to the server.
            if (!m_HasControl)
                return;

            // The full gear list is sent on every change, not just the difference.
            int[] gear = m_GearHandler.GetAllGearIndices();
            m_NetworkManager.ClientChangeGear(gear);
        }

        public void RequestHeal(int healItemIndex)
        {
            m_NetworkManager.ClientRequestHeal(healItemIndex);
        }


        /// <summary>
        /// Sends all three weapon slots on any change. An empty slot is sent as -1.
        /// </summary>
        private void OnWeaponChanged(Pickup.EquipSlots equipSlot)
        {
            if (!m_HasControl)
                return;

            Pickup eq = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
            int indexOne = eq != null ? eq.m_itemIndex : -1;
            eq = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
            int indexTwo = eq != null ? eq.m_itemIndex : -1;
            eq = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
            int indexThree = eq != null ? eq.m_itemIndex : -1;

            byte swappedSlotFlag = (byte)equipSlot;
            // When dual wielding, the flag names slots 2 and 3 together, plus the throwable slot
            // when slot 2 changed.
            if (m_Weaponhandler.isDualWeilding)
            {
                Pickup.EquipSlots slot = Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03;
                if (equipSlot == Pickup.EquipSlots.WeaponSlot02) slot |= Pickup.EquipSlots.ThrowableSlot;
                swappedSlotFlag = (byte)slot;
            }

            int[] allAttatched;
            // Holds two entries per weapon, six in all, in the order [barrel, other] given by
            // GetAttachmentsForNetworkSend.
            List<int> attatchmentsSent = new List<int>();


            Pickup.AttatchSlot[] slots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01, out allAttatched);
            attatchmentsSent.AddRange(GetAttachmentsForNetworkSend(allAttatched, slots));

            slots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot02, out allAttatched);
            attatchmentsSent.AddRange(GetAttachmentsForNetworkSend(allAttatched, slots));

            slots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot03, out allAttatched);
            attatchmentsSent.AddRange(GetAttachmentsForNetworkSend(allAttatched, slots));

            //The player changed weapon, so we update the weapon type
            switch (equipSlot)
            {
                // The local player's weapon type is updated directly. Any other slot leaves it
                // unchanged.
                case Pickup.EquipSlots.WeaponSlot01:
                    m_Player.ChangeWeaponType(indexOne);
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    m_Player.ChangeWeaponType(indexTwo);
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    m_Player.ChangeWeaponType(indexThree);
                    break;
                default:
                    break;
            }

            m_NetworkManager.ClientChangedWeapon(indexOne, indexTwo, indexThree, swappedSlotFlag, attatchmentsSent.ToArray());
        }

        /// <summary>
        /// Always returns exactly two entries, barrel first and the other attachment second, with
        /// -1 for an empty spot. For example, one non-barrel attachment with id 7 gives [-1, 7].
        /// With two, the order is swapped unless the first is the barrel, and entries past two are
        /// ignored.
        /// </summary>
        private List<int> GetAttachmentsForNetworkSend(int[] attach, Pickup.AttatchSlot[] slots)
        {
            List<int> retn = new List<int>(2);
            if (attach.Length == 0)
            {
                retn.Add(-1);
                retn.Add(-1);
            }
            else if (attach.Length == 1)
            {
                if (slots[0] == Pickup.AttatchSlot.Barrel)
                {
                    retn.Add(attach[0]);
                    retn.Add(-1);
                }
                else
                {
                    retn.Add(-1);
                    retn.Add(attach[0]);
                }
            }
            else
            {
                //Send both
                if (slots[0] == Pickup.AttatchSlot.Barrel)
                {
                    retn.Add(attach[0]);
                    retn.Add(attach[1]);
                }
                else
                {
                    retn.Add(attach[1]);
                    retn.Add(attach[0]);
                }
            }

            return retn;
        }

        /// <summary>
        /// Starts regeneration. Any damage stops it in OnDamaged or WasDamaged.
        /// </summary>
        public void StartRegHealth()
        {
            m_ReggingHealth = true;
        }

        /// <summary>
        /// Only the controlling client runs healing feedback, but every copy takes the network
        /// health value.
        /// </summary>
        public void WasHealed()
        {
            //Receive healing
            if (m_HasControl)
            {
                m_Healing.NetworkHealed();
            }

            //Set the health value
            m_PlayerDeath.AssignNewHealth(m_Player.Health);
        }

        /// <summary>
        /// Uses the network health as authoritative. The loss is local health minus network health,
        /// clamped at 0, so local 80 and network 65 applies 15 in direction dir, and network 90
        /// applies 0.
        /// </summary>
        public void WasDamaged(Vector3 dir = new Vector3())
        {
            m_ReggingHealth = false;
            float networkDelivereHealth = m_Player.Health;
            float amoutToSub = m_PlayerDeath.health - networkDelivereHealth;
            amoutToSub = Mathf.Clamp(amoutToSub, 0, amoutToSub);
            m_PlayerDeath.AssignNewHealth(networkDelivereHealth);
            m_PlayerDeath.DamagePlayer(amoutToSub, dir);

            // At zero health Kill may down the player. Only a new down, not one that already
            // existed, marks the client down and sets its stored health to 100.
            if (networkDelivereHealth <= 0)
            {
                bool hasBeenDowned = m_PlayerDeath.isDown;
                m_PlayerDeath.Kill(respawn: false);
                if (!hasBeenDowned && m_PlayerDeath.isDown)
                {
                    m_Player.Down();
                    m_Player.UpdateHealth(100);
                }
            }
        }

        /// <summary>
        /// Forces the server's life state on PlayerDeath and keeps current health. If both downed
        /// and dead are true, nothing changes.
        /// </summary>
        public void CorrectState(bool downed, bool dead)
        {
            if (downed && !dead)
            {
                m_PlayerDeath.SetAliveState(isDead: false, isDown: true, m_PlayerDeath.health);
            }
            else if (dead && !downed)
            {
                m_PlayerDeath.SetAliveState(isDead: true, isDown: false, m_PlayerDeath.health);
            }
            else if (!downed && !dead)
                m_PlayerDeath.SetAliveState(isDead: false, isDown: false, m_PlayerDeath.health);
        }


        public void AddEffect(WeaponEffect w, float rangeMultiplier)
        {
            // Tase applies to any player. Skydiving launches only remote proxies, so the local
            // player is not launched again by its own echoed effect.
            switch (w)
            {
                case WeaponEffect.Tase:
                    PhysicsEffects eff = GetComponent<PhysicsEffects>();
                    if (eff) eff.Tase(rangeMultiplier);
                    break;
                case WeaponEffect.Skydiving:
                    if (m_HasControl) return;
                    Skydiving sky = GetComponent<Skydiving>();
                    if (sky)
                    {
                        sky.enabled = true;
                        sky.Launch(Vector3.up);
                    }
                    break;
            }

            Debug.Log("Adding PLayer Effect: " + w + " To PLayer: " + m_Index);
        }

        public void RequestSeat(Seat seat, SeatAction action)
        {
            if (!m_HasControl)
                return;
            m_NetworkManager.ClientRequestSeat(seat, action);
        }

        /// <summary>
        /// Disabling the component stops Update and LateUpdate for this player.
        /// </summary>
        public void StripForRespawn()
        {
            m_PlayerDeath.Kill(respawn: true);
            GetComponent<HasControl>().ChangeControl(false);
            enabled = false;
        }

        public void StartReviving(TABGPlayerClient revivedPlayer, byte startHealth)
        {
            m_Resurection.NetworkStartRessing(revivedPlayer.PlayerHip, startHealth);
        }

        public void FinishedReviving(TABGPlayerClient revivedPlayer)
        {
            m_Resurection.NetworkFinishedRessing(revivedPlayer.PlayerObject);
        }

        /// <summary>
        /// Sets m_inited again, which OnDamaged cleared on death, so updates resume.
        /// </summary>
        public void GetRevived()
        {
            m_PlayerDeath.Ressurect();
            m_inited = true;
        }

        /// <summary>
        /// On remote proxies only this component is destroyed. The character object stays.
        /// </summary>
        public void Die()
        {
            m_PlayerDeath.GetDowned();
            m_PlayerDeath.Kill(respawn: true);

            if (!m_HasControl)
                Destroy(this);
        }

        public void DieLocal()
        {
            if (!m_HasControl)
            {
                Debug.LogError("Calling DieLocal on remoteplayer, not allowed..");
                return;
            }

            // The server is told first, then death is applied locally. A client already marked
            // dead is skipped.
            if (!m_Player.IsDead)
            {
                m_NetworkManager.KillLocalPlayer();
                m_PlayerDeath.GetDowned();
                m_PlayerDeath.Kill(respawn: true);
            }

            Debug.Log("Calling Die Local!");
        }

        public void ChangeGear(int[] gear)
        {
            m_GearHandler.AttachGear(gear);
        }

        /// <summary>
        /// Passes the owner's network index and transform so the thrown item can be traced to this
        /// player.
        /// </summary>
        public Pickup ThrowItem(int itemIdentifier, int newIndex, int quantity, Vector3 pos, Vector3 rot)
        {
            return m_InteractionHandler.NetworkThrow(itemIdentifier, newIndex, quantity, pos, rot, m_Index, transform);
        }

        public void ThrowChatMessage(Vector3 pos, Vector2 rot, string text)
        {
            m_ChatHandler.ThrowNetworkMessage(pos, rot, text);
        }

        public void ChangeWeapons(int first, int second, int third, byte slotFlag, int[] attach)
        {
            // Only the single-slot flags 1, 2 and 4 change the weapon type. Combined flags such as
            // the dual-wield ones still reach WeaponHandler.
            switch (slotFlag)
            {
                case 1:
                    m_Player.ChangeWeaponType(first);
                    break;
                case 2:
                    m_Player.ChangeWeaponType(second);
                    break;
                case 4:
                    m_Player.ChangeWeaponType(third);
                    break;
            }

            m_Weaponhandler.NetworkChangeWeapons(first, second, third, slotFlag, attach);
        }

        public void HaltNetwork()
        {
            m_SendPackages = false;
        }

        public void OpenNetwork()
        {
            m_SendPackages = true;
        }

        public void StopBeingRevived()
        {
            m_Resurection.NetworkStopBeingRessed();
        }

        public void StartBeingRevived(byte health)
        {
            m_Resurection.NetworkStartBeingRessed(health);
        }

        public void Addforce(byte rigIndex, Vector3 force, byte forceMode)
        {
            // byte.MaxValue marks no body to push.
            if (rigIndex == byte.MaxValue)
                return;
            m_Rigidbodies[rigIndex].AddForce(force, (ForceMode)forceMode);

            // Stun time scales with force, 1 s per 500 units, capped at 4. For example, 1200 gives
            // 2.4 s and 3000 gives 4 s. It only ever raises the existing cap time.
            float capTime = force.magnitude / 500f;
            capTime = Mathf.Clamp(capTime, 0, 4);
            if (m_Standing.forceCapTime < capTime)
                m_Standing.forceCapTime = capTime;
        }

        public void NetworkJump()
        {
            m_InputHandler.NetworkJump();
        }

        /// <summary>
        /// Counts teammates who are neither downed nor dead. An empty team returns 0.
        /// </summary>
        public int GetVeryAliveTeamMateCount()
        {
            TABGPlayerClient[] teamies = m_NetworkManager.GetTeamMates(false, false);
            if (teamies.Length == 0)
                return 0;

            int alive = 0;
            for (int i = 0; i < teamies.Length; i++)
            {
                if (!teamies[i].IsDowned && !teamies[i].IsDead)
                    alive++;
            }

            return alive;
        }

        public void SendSkydivingLand(Vector3 pos)
        {
            m_NetworkManager.ClientSkydivingLand(pos);
        }

        /// <summary>
        /// Skydiving state slows remote lerping and widens the LateUpdate snap distance from 5 m to
        /// 50 m.
        /// </summary>
        public void StartSkydiving()
        {
            m_IsSkydiving = true;
        }

        public void StopSkydiving()
        {
            m_IsSkydiving = false;
        }

        /// <summary>
        /// Drops local control and destroys Player, PlayerDeath and this component, leaving the
        /// character object in the scene.
        /// </summary>
        public void LoseControl()
        {
            Debug.Log("Losing control of local player");
            m_ControlObject.ChangeVisualControl(visualControl: false);
            m_ControlObject.ChangeControl(false);
            var player = GetComponent<Player>();
            if (player) Destroy(player);
            if (m_PlayerDeath) Destroy(m_PlayerDeath);
            Destroy(this);
        }

        public void StartSpectating()
        {
            // The camera must be active before post-processing and the FMOD listener on it are
            // turned on.
            EnableCamera();
            ChangeSpectatingControl(true);
            m_IsSpectatingThis = true;
            var post = m_Camera.GetComponent<PostProcessingBehaviour>();
            if (post)
            {
                Debug.Log("Starting to spectate: " + name + " Enabling Post: ", post);
                post.enabled = true;
            }
            else Debug.Log("Could not find postprocessing on: " + name, this);

            var listener = m_Camera.GetComponent<StudioListener>();
            if (listener)
            {
                Debug.Log("Starting to spectate: " + name + " Enabling Studiolistener: ", listener);
                listener.enabled = true;
            }
            else Debug.Log("Could not find listener on: " + name, this);
        }

        public void StopSpectating()
        {
            m_IsSpectatingThis = false;
            DisableCamera();
            ChangeSpectatingControl(false);
            // Looks these up through the hierarchy, not m_Camera, after the camera object has been
            // deactivated.
            var post = GetComponentInChildren<PostProcessingBehaviour>();
            if (post) post.enabled = false;

            var listener = GetComponentInChildren<StudioListener>();
            if (listener) listener.enabled = false;
        }

        private void EnableCamera()
        {
            // m_Camera stays null only if InitReferences found no PlayerCamera, so this logs and
            // returns.
            if (m_Camera == null)
            {
                Debug.LogError("Trying to enable camera on player: " + m_Player.PlayerName + " But camera object is null?");
                return;
            }

            m_Camera.gameObject.SetActive(true);
            // Both the object and the Camera component are switched, so either could have been off
            // before.
            m_Camera.GetComponent<Camera>().enabled = true;
        }

        private void DisableCamera()
        {
            if (m_Camera == null)
                return;

            m_Camera.gameObject.SetActive(false);
            m_Camera.GetComponent<Camera>().enabled = false;
        }

        private void ChangeSpectatingControl(bool control)
        {
            m_ControlObject.ChangeVisualControl(control);
        }

        public void UpdatePlayerState()
        {
            // Each state is a flag bit tested on its own. These checks only turn effects on and
            // never remove them.
            if ((m_Player.PlayerState & TABGPlayerState.Buff) == TABGPlayerState.Buff)
            {
                GetComponent<Gains>().GetRipt();
            }

            if ((m_Player.PlayerState & TABGPlayerState.Transcend) == TABGPlayerState.Transcend)
            {
                m_InteractionHandler.hasTranscended = true;
            }
        }

        /// <summary>
        /// Forwards the local request to the network manager, which sets the state that
        /// UpdatePlayerState later reads.
        /// </summary>
        public void GetRiptDawg()
        {
            m_NetworkManager.RipShitUp();
        }

        public void TranscendBro()
        {
            m_NetworkManager.TranscendToGod();
        }
    }
}

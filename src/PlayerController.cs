/*
 * Drives a first-person physics body from combined InControl gamepad and keyboard-and-mouse input.
 * Update refreshes the active device, measures the body's travel since the last frame, checks for
 * death and redraws the damage overlay, then, while alive, runs look, head bob, slow-motion
 * toggling, the ground check, jump, movement and energy bookkeeping in a fixed order. FixedUpdate
 * adds extra gravity while airborne and applies jetpack thrust. Slow motion drains the shared
 * energy pool per frame and the jetpack drains it per physics step, and neither starts at 10
 * energy or less. Trigger and collision callbacks change health and ammo, and when health reaches
 * zero the camera is thrown off as a loose physics object and the level reloads two seconds later.
 */
using UnityEngine;
using InControl;
using TMPro;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{
    public Image bloodVignette;

    private WeaponsController weaponController;

    private InputDevice inputDevice;

    private Rigidbody rb;

    /// <summary>
    /// Accumulated yaw (x) and pitch (y) in degrees; Look clamps the pitch to ±90.
    /// </summary>
    private Vector2 mouseLook;
    /// <summary>
    /// Filtered per-frame look delta that Look adds to mouseLook each frame.
    /// </summary>
    private Vector2 mouseSmoothed;

    /// <summary>
    /// Position stored at the end of the last UpdateMovementDelta call, used to measure how far the
    /// body travelled in one frame.
    /// </summary>
    private Vector3 prevPos;
    /// <summary>
    /// Sum of absolute X and Z travel in the last frame; both the speed and the height of the head
    /// bob scale with it.
    /// </summary>
    private float movementDeltaXZ;
    private float movementDeltaY;

    public bool isAlive = true;
    public int hitPoints = 70;

    public GameObject playerCamera;

    public GameManager gm;




    [Header("Audio Elements")]
    public AudioSource audSrc;
    public AudioClip[] footstepSounds;
    public AudioClip[] jumpSounds;
    public AudioClip[] landSounds;
    public AudioClip[] VO_hurt;
    public AudioClip[] meleeHitHurt;
    public AudioClip[] VO_die;
    public AudioClip medKit_Pickup;
    public AudioClip MGBullets_Pickup;
    public AudioClip Grenades_Pickup;



    [Space(10)]
    [Header("Controls")]

    public bool useThumbstickButtons = true;
    public float mouseSensitivity = 3f;
    public float mouseSmoothness = 2f;
    public float joystickSensitivity = 1f;
    public bool lockMouseCursor;

    public bool isJumping;

    [Header("Ground Check")]

    public float groundCheckVariability = 0.3f;
    public float groundCheckDistance = 0.5f;
    /// <summary>
    /// ~0 selects every layer; Move's wall probes use the same mask as the ground check.
    /// </summary>
    public LayerMask groundCheckLayer = ~0;
    public bool isGrounded;
    public GameObject rayCheckOrigin;
    public float minAirTimeForLandSound = 0.3f;
    /// <summary>
    /// Seconds spent without ground contact, reset on landing and compared with
    /// minAirTimeForLandSound.
    /// </summary>
    private float airTime;

    [Space(10)]
    [Header("Movement Variables")]

    public float moveSpeed = 4f;
    public float sprintMultiplier = 1.7f;
    public float sprintDebugBoost = 1f;
    /// <summary>
    /// Set every frame by CheckSprintButton; it scales both the movement distance and the head bob
    /// speed.
    /// </summary>
    private float sprintOverallMultiplier = 1f;

    public float lookSpeed = 15000f;  // force amount applied to look rotate - “Torque is a rotational equivalent to linear force” 

    public float jumpForce = 50000f;
    public float gravityForce = 1800f;
    public float moveXZMultiplier_Grounded = 10000f;
    public float moveXZMultiplier_NotGrounded = 1000f;

    public float drag_Grounded = 3f;
    public float drag_NotGrounded = 0.4f;

    public bool useHeadbob = true;
    public float headBobSpeed_Walking = 0.3f;
    private float headBobTimer;
    public float headBobAmount = 0.14f;
    public float headBobMidPoint = 0.4f;
    private float headBobSpeed_Current;
    public bool readyToPlayFootstep;
    public float footstepThreshold = 0.1f;

    public float movementBlockCheckLength = 2f;
    public float blockedMovementScaleDown = 4f;



    [Space(10)]
    [Header("Monsters & Pickups")]

    public int Dmg_KamikazeExplosion = 30;
    public int Dmg_MeleeSlash = 20;
    public int Dmg_Explosion = 20;
    public int HP_MedkitValue = 25;

    public float meleeHit_HitForce = 100f;
    public float meleeHit_UpwardsModifier = 3f;
    public float meleeHit_Radius = 4f;



    [Space(10)]
    [Header("Death")]
    
    public float deathHeadForce_Min = 10;
    public float deathHeadForce_Max = 30;
    public float deathHeadTorque_Min = 10;
    public float deathHeadTorque_Max = 30;

    [Space(10)]
    [Header("Special Abilities")]

    public float Energy = 100;
    public float Energy_Max = 100f;
    public float EnergyRechargeRate = 3f;
    public float EnergyThreshold_High = 0.8f;
    public float EnergyThreshold_Low = 0.1f;
    public Slider EnergyBar;
    public Image EnergyBar_Fill;
    public Color EnergyBarColor_High;
    public Color EnergyBarColor_Med;
    public Color EnergyBarColor_Low;

    [Space(10)]
    [Header("SlowMo")]

    public bool bulletTimeActive;
    public float EnergyConsumptionRate_SlowMo = 12f;
    public float slowMoTimeScale = 0.25f;
    public float bulletTimeTransitionLength = 0.3f;
    public float slowmo_Weight_On = 1f;
    public float slowmo_Weight_Off;

    public PostProcessVolume ppVol_SlowMo;
    private float slowmo_StartValue;
    private float slowmo_TargetValue;

    public AudioClip slowMo_On;
    public AudioClip slowMo_Off;

    [Space(10)]
    [Header("Jetboost")]

    public float EnergyConsumptionRate_JetBoost = 12f;
    public bool jetBoosting;
    public float jetboostForce = 20000f;
    /// <summary>
    /// Current jetpack emission rate, raised or lowered by 8 per physics step within 0 to 30.
    /// </summary>
    private float jetParticles_Rate;
    public GameObject Jetpack;
    public AudioSource audSrc_Jetpack;
    public ParticleSystem particles_Jetpack;
    private ParticleSystem.EmissionModule jetpack_emissionModule;

    [Space(10)]
    [Header("Hurt Zones")]

    public int dmg_OceanKillZone = 10;
    public float timer_OceanKillZoneInterval = 1.2f;
    /// <summary>
    /// Time.time before which standing in the ocean zone deals no further damage.
    /// </summary>
    public float timer_NextOceanKillZoneTime;








    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Replaces any AudioSource set in the inspector; pitch changes and most player sounds go
        // through this source.
        audSrc = GetComponent<AudioSource>();
        weaponController = GetComponent<WeaponsController>();
        // The slow-motion overlay starts fully off until ToggleBulletTime raises its weight.
        ppVol_SlowMo.weight = 0f;
        jetpack_emissionModule = particles_Jetpack.emission;
        // Needs a scene object named GameManager. The thumbstick-button setting is copied only
        // once here, so later changes on the manager are not picked up.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        useThumbstickButtons = gm.useThumbstickButtons;
    }

    
    void Update()
    {
        if (lockMouseCursor)
            Cursor.lockState = CursorLockMode.Locked;
        else
            Cursor.lockState = CursorLockMode.None;

        // The device is refreshed every frame, before any of the methods below read sticks or
        // buttons.
        inputDevice = InputManager.ActiveDevice;

        // Pitch follows the time scale, so player sounds play at 0.25 pitch at the default
        // slow-motion scale.
        audSrc.pitch = Time.timeScale;


        // Runs before HeadBob so the bob uses this frame's travel, and keeps running after death.
        UpdateMovementDelta();
        CheckForDeath();
        UpdateBloodVignette();

        // After death only travel tracking, the death check and the vignette keep updating.
        if (isAlive)
        {
            Look();
            HeadBob();
            CheckSlowMoButton();
            CheckSprintButton();
            CheckIfGrounded();
            Jump();
            Move();
            EnergyConsumption();
            EnergyRecharge();
            CheckForEmptyEnergy();
            EnergyBarUpdate();
        }

    }

    private void FixedUpdate()
    {
        // Extra downward force is added only while airborne; isGrounded is the value set by the
        // latest CheckIfGrounded in Update.
        if (!isGrounded)
        {
            ApplyGravity();
        }

        // Runs every physics step, grounded or not, so the jet sound and particles can fade out
        // after the thrust stops.
        Jetboost();

        
    }


    ///////////////////
    //  MOVE ACTORS  //
    ///////////////////

    #region MOVE_CONTROLLER

    public void CheckSprintButton()
    {
        // No button is read here: the multiplier is always sprintMultiplier plus sprintDebugBoost,
        // which is 2.7 with the defaults.
        sprintOverallMultiplier = sprintMultiplier + sprintDebugBoost;

        // Faster movement gives a smaller bob step, 0.3 / (2.7 × 0.7) ≈ 0.159 with the defaults;
        // HeadBob then scales it by the frame's travel.
        headBobSpeed_Current = headBobSpeed_Walking / (sprintOverallMultiplier * 0.7f);

    }


    // Using new InControl plugin to make Xbox controller and keyboard WASD
    // controls work the same.
    public void Move()
    {
        // Stick and keyboard axes are added together, so using both at once can exceed unit input.
        // At 60 fps a full push gives 0.0167 × 4 × 2.7 ≈ 0.18 units this frame.
        float x = Time.deltaTime * moveSpeed * sprintOverallMultiplier * (inputDevice.LeftStickX + Input.GetAxis("HorizontalKBPlayer"));
        float z = Time.deltaTime * moveSpeed * sprintOverallMultiplier * (inputDevice.LeftStickY + Input.GetAxis("VerticalKBPlayer"));




        // MOVEMENT BLOCKED LEFT
        if (x < 0)
        {
            RaycastHit hit;

            // The probe reaches twice this frame's step. On a hit the step is scaled by hit
            // distance / 4, so a wall 0.2 away turns a 0.18 step into 0.18 × 0.05 ≈ 0.009, which
            // slows the player to a crawl near walls.
            if (Physics.Raycast(transform.position, -transform.right, out hit, Mathf.Abs(x) * movementBlockCheckLength, groundCheckLayer.value))
            {
                x *= hit.distance / blockedMovementScaleDown;
            }
            Debug.DrawRay(transform.position, transform.right * x * movementBlockCheckLength, Color.cyan, 0.02f);
        }


        // MOVEMENT BLOCKED RIGHT
        if (x > 0)
        {
            RaycastHit hit;

            // Same rule as the left case, mirrored. Only layers in groundCheckLayer block
            // movement.
            if (Physics.Raycast(transform.position, transform.right, out hit, x * movementBlockCheckLength, groundCheckLayer.value))
            {
                x *= hit.distance / blockedMovementScaleDown;
            }
            Debug.DrawRay(transform.position, transform.right * x * movementBlockCheckLength, Color.cyan, 0.02f);
        }


        // MOVEMENT BLOCKED BACK
        if (z < 0)
        {
            RaycastHit hit;
            // Back and forward probes apply the same scaling along transform.forward.
            if (Physics.Raycast(transform.position, -transform.forward, out hit, Mathf.Abs(z) * movementBlockCheckLength, groundCheckLayer.value))
            {
                z *= hit.distance / blockedMovementScaleDown;
            }
            Debug.DrawRay(transform.position, transform.forward * z * movementBlockCheckLength, Color.cyan, 0.02f);
        }


        // MOVEMENT BLOCKED FORWARD
        if (z > 0)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, z * movementBlockCheckLength, groundCheckLayer.value))
            {
                z *= hit.distance / blockedMovementScaleDown;
            }
            Debug.DrawRay(transform.position, transform.forward * z * movementBlockCheckLength, Color.cyan, 0.02f);
        }





        // Translate moves the transform directly in local space, not through Rigidbody forces.
        transform.Translate(x, 0f, z);

    }

    // Using new InControl plugin to make Xbox controller and keyboard WASD
    // controls work the same.
    public void Look()
    {
        // Mouse and right-stick deltas are added; only the stick part is scaled by
        // joystickSensitivity.
        var mouseDelta = new Vector2((Input.GetAxisRaw("Mouse X") + (inputDevice.RightStickX * joystickSensitivity)),
       (Input.GetAxisRaw("Mouse Y") + (inputDevice.RightStickY * joystickSensitivity)));
        // With sensitivity 3 and smoothness 2, a raw delta of 1 becomes 6, and the smoothed value
        // moves halfway toward it each frame (0, 3, 4.5, …), which spreads sudden flicks over
        // several frames.
        mouseDelta = Vector2.Scale(mouseDelta, new Vector2(mouseSensitivity * mouseSmoothness, mouseSensitivity * mouseSmoothness));
        mouseSmoothed.x = Mathf.Lerp(mouseSmoothed.x, mouseDelta.x, 1f / mouseSmoothness);
        mouseSmoothed.y = Mathf.Lerp(mouseSmoothed.y, mouseDelta.y, 1f / mouseSmoothness);
        mouseLook += mouseSmoothed;
        // Pitch stays within ±90 degrees so the view cannot flip over; yaw has no limit.
        mouseLook.y = Mathf.Clamp(mouseLook.y, -90f, 90f);





        // Yaw turns the whole body about its up axis, while pitch turns only the camera; the sign
        // is flipped so that moving the mouse up looks up.
        transform.localRotation = Quaternion.AngleAxis(mouseLook.x, transform.up);
        playerCamera.transform.localRotation = Quaternion.AngleAxis(-mouseLook.y, Vector3.right);

    }


    public void HeadBob()
    {
        if (isGrounded && useHeadbob)
        {
            float newHeadPos = 0;

            if (movementDeltaXZ > 0.01f)
            {
                // The bob phase advances with the distance travelled, so faster movement bobs
                // faster; standing still resets the phase to the bottom.
                headBobTimer += headBobSpeed_Current * (movementDeltaXZ * 4);

                // Repeat wraps the timer into 0..π, so the sine is a half-wave from 0 up to 1 and
                // back down, and the camera only ever rises above the midpoint.
                newHeadPos = Mathf.Sin(Mathf.Repeat(headBobTimer, Mathf.PI));
            }
            else
                headBobTimer = 0;



            Vector3 localPosition = transform.localPosition;

            if (newHeadPos != 0)
            {
                float finalAmount = newHeadPos * headBobAmount;

                // Bob height scales with travel up to 0.25 units per frame: at 0.1 travel the
                // ratio is 0.4, so the full 0.14 bob shrinks to 0.056.
                float headBobDistRatio = movementDeltaXZ * 4;
                headBobDistRatio = Mathf.Clamp(headBobDistRatio, 0f, 1f);
                finalAmount *= headBobDistRatio;


                localPosition.y = headBobMidPoint + finalAmount;
            }
            else
            {
                localPosition.y = headBobMidPoint;
            }




            // The camera's local x and z are forced to 0; only its height changes.
            playerCamera.transform.localPosition = new Vector3(0, localPosition.y, 0);


            // A footstep plays once each time the half-wave falls back below the threshold after
            // rising above it, which gives one step per bob cycle.
            if (readyToPlayFootstep && newHeadPos < footstepThreshold)
            {
                audSrc.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
                readyToPlayFootstep = false;
            }

            if (newHeadPos > footstepThreshold)
                readyToPlayFootstep = true;
        }

    }

    public void Jump()
    {
        if (isGrounded)
        {
            // && binds tighter than ||, so the thumbstick setting gates only LeftStickButton.
            // WasPressed and GetKeyDown fire once per press, and holding the same buttons in the
            // air drives Jetboost.
            if (inputDevice.LeftStickButton.WasPressed && useThumbstickButtons ||
                inputDevice.Action4.WasPressed ||
                inputDevice.LeftBumper.WasPressed ||
                Input.GetKeyDown(KeyCode.Space))
            {
                isJumping = true;

                // The force is scaled by 1/fixedDeltaTime, which is 50 at the default 0.02 step.
                // It is added from Update, so it takes effect on the next physics step.
                rb.AddRelativeForce(0, jumpForce * (1 / Time.fixedDeltaTime), 0);

                audSrc.PlayOneShot(jumpSounds[Random.Range(0, jumpSounds.Length)]);
            }
        }

    }

    public void ApplyGravity()
    {
        if (!isGrounded)
        {
            // Multiplying by 1/fixedDeltaTime and timeScale keeps the factor at 50 in slow motion
            // too, because ToggleBulletTime sets fixedDeltaTime to 0.02 × timeScale: at 0.25 this
            // gives 200 × 0.25.
            rb.AddForce(Vector3.down * gravityForce * (1 / Time.fixedDeltaTime) * Time.timeScale);
        }
    }

    public void UpdateMovementDelta()
    {
        // This is Manhattan distance in the horizontal plane: moving 0.1 on x and 0.1 on z gives
        // 0.2.
        movementDeltaXZ =
            Mathf.Abs(transform.position.x - prevPos.x) +
            Mathf.Abs(transform.position.z - prevPos.z);

            movementDeltaY = transform.position.y - prevPos.y;

        prevPos = transform.position;
    }

    public void CheckIfGrounded()
    {
        int groundRayHits = 0;

        // Four downward rays, each 0.5 long, start 0.3 to the front, back, left and right of
        // rayCheckOrigin. A single hit is enough to count as grounded, so standing on a ledge edge
        // still counts.
        if (Physics.Raycast(rayCheckOrigin.transform.position + transform.right * groundCheckVariability,
                                                               -transform.up,
                                                               groundCheckDistance,
                                                               groundCheckLayer.value))
            groundRayHits++;

        if (Physics.Raycast(rayCheckOrigin.transform.position - transform.right * groundCheckVariability,
                                                               -transform.up,
                                                               groundCheckDistance,
                                                               groundCheckLayer.value))
            groundRayHits++;

        if (Physics.Raycast(rayCheckOrigin.transform.position + transform.forward * groundCheckVariability,
                                                               -transform.up,
                                                               groundCheckDistance,
                                                               groundCheckLayer.value))
            groundRayHits++;

        if (Physics.Raycast(rayCheckOrigin.transform.position - transform.forward * groundCheckVariability,
                                                               -transform.up,
                                                               groundCheckDistance,
                                                               groundCheckLayer.value))
            groundRayHits++;






        if (groundRayHits == 0)
        {
            isGrounded = false;

            airTime += Time.deltaTime;
        }
        else
        {
            // Ground contact clears isJumping. Because this runs before Jump each frame, a jump
            // started this frame is checked again from the next frame.
            if (isJumping)
            {
                isJumping = false;
            }

            if (!isGrounded)
            {
                isGrounded = true;

                
                // Only more than 0.3 s in the air plays a landing sound, so short hops stay
                // silent.
                if (airTime > minAirTimeForLandSound)
                {
                    audSrc.PlayOneShot(landSounds[Random.Range(0,landSounds.Length)]);
                }

                airTime = 0;
            }
        }

    }

    #endregion



    ///////////////////////////////
    //  DEATH & "DAMAGE INGAME"  //
    ///////////////////////////////

    #region SCREEN_EFFECTS_AND_PLAYER_DEATH

    private void UpdateBloodVignette()
    {
        // Overlay alpha rises as health falls: 70 HP gives 27/170 ≈ 0.16, 0 HP gives about 0.57,
        // and 97 HP gives 0.
        bloodVignette.GetComponent<Image>().color = new Color(1, 1, 1, (97 - hitPoints) / 170.0f);
    }

    private void CheckForDeath()
    {
        // The isAlive check makes Die run only once, even though hit points stay below 1.
        if (isAlive && hitPoints < 1)
            Die();
    }

    private void Die()
    {
        audSrc.PlayOneShot(VO_die[Random.Range(0, VO_die.Length)]);
        
        isAlive = false;

        // The camera becomes a free physics object: it gets its own Rigidbody, is detached from
        // the body and turns on its SphereCollider, then it is thrown with random force and spin
        // within the configured ranges.
        playerCamera.AddComponent<Rigidbody>();
        playerCamera.GetComponent<Rigidbody>().isKinematic = false;
        playerCamera.GetComponent<Rigidbody>().useGravity = true;
        playerCamera.gameObject.transform.parent = null;
        playerCamera.GetComponent<SphereCollider>().enabled = true;
        playerCamera.
            GetComponent<Rigidbody>().
            AddForce(Random.Range(deathHeadForce_Min, deathHeadForce_Max),
            Random.Range(deathHeadForce_Min, deathHeadForce_Max),
            Random.Range(deathHeadForce_Min, deathHeadForce_Max)
            );
        playerCamera.
            GetComponent<Rigidbody>().
            AddTorque(Random.Range(deathHeadTorque_Min, deathHeadTorque_Max),
            Random.Range(deathHeadTorque_Min, deathHeadTorque_Max),
            Random.Range(deathHeadTorque_Min, deathHeadTorque_Max)
            );

        // Ramps time back to normal before the scene reload, which is scheduled for two seconds
        // later.
        DisableBulletTime();

        // END LEVEL
        Invoke("ReloadScene", 2f);
    }

    private void LoadMenu()
    {
        // The cursor is unlocked first so the pointer can be used in the menu scene.
        Cursor.lockState = CursorLockMode.None;
        SceneManager.LoadScene("Menu1");
    }

    private void ReloadScene()
    {
        // Die calls this by name through Invoke, so renaming the method breaks the reload.
        SceneManager.LoadScene("Level100-ProcGenMissions");
    }


    // Hurt Zones
    private void OnTriggerStay(Collider other)
    {
        // The zone is matched by object name; the hitPoints check stops damage and hurt sounds
        // once health is zero.
        if (other.gameObject.name == "OceanKillZone" && hitPoints > 0)
        {
            // The zone deals 10 damage at most once every 1.2 s: from 70 HP the player drops to
            // 60, 50 and so on, and reaches 0 after seven ticks.
            if (Time.time > timer_NextOceanKillZoneTime)
            {
                audSrc.PlayOneShot(VO_hurt[Random.Range(0, VO_hurt.Length)]);

                hitPoints = Mathf.Max(hitPoints - dmg_OceanKillZone, 0);
                timer_NextOceanKillZoneTime = Time.time + timer_OceanKillZoneInterval;
            }
            
        }
        
    }

    // Pickups
    private void OnTriggerEnter(Collider other)
    {
        // Each pickup is taken, and destroyed, only while the player is below its cap, so a medkit
        // stays in place for a player at full health.
        if (other.gameObject.tag == "Pickup_MedKit")
        {
            if (hitPoints < 100)
            {
                
                audSrc.PlayOneShot(medKit_Pickup, 1f);
                // Health is capped at 100: at 90 HP a 25-point medkit gives 100.
                hitPoints = Mathf.Min(hitPoints + HP_MedkitValue, 100);
                Destroy(other.gameObject);
            }
        }

        if (other.gameObject.tag == "Pickup_MGBullets")
        {
            if (weaponController.ammo_MGBullets < 99)
            {
                audSrc.PlayOneShot(MGBullets_Pickup, 1f);
                // Adds 20 bullets up to a cap of 99, so 85 becomes 99.
                weaponController.ammo_MGBullets = Mathf.Min(weaponController.ammo_MGBullets + 20, 99);
                Destroy(other.gameObject);
            }
        }

        if (other.gameObject.tag == "Pickup_Grenades")
        {
            if (weaponController.ammo_Grenades < 99)
            {
                audSrc.PlayOneShot(Grenades_Pickup, 1f);
                weaponController.ammo_Grenades = Mathf.Min(weaponController.ammo_Grenades + 5, 99);
                Destroy(other.gameObject);
            }
        }



        // Explosions
        if (other.gameObject.name == "Explosion(Clone)" && hitPoints > 0)
        {
            // Explosions are recognized by their clone names, so renaming those prefabs stops them
            // from damaging the player.
            audSrc.PlayOneShot(VO_hurt[Random.Range(0, VO_hurt.Length)]);

            hitPoints = Mathf.Max(hitPoints - Dmg_Explosion, 0);
        }

        // Kamikaze Explosions
        if (other.gameObject.name == "KamikazeExplosion(Clone)" && hitPoints > 0)
        {
            audSrc.PlayOneShot(VO_hurt[Random.Range(0, VO_hurt.Length)]);
            audSrc.PlayOneShot(MGBullets_Pickup, 1f);

            hitPoints = Mathf.Max(hitPoints - Dmg_KamikazeExplosion, 0);
        }





    }

    public void OnCollisionEnter(Collision other)
    {
        // Melee Slashs
        if (other.gameObject.tag == "HitboxMeleeSlash" && hitPoints > 0)
        {
            audSrc.PlayOneShot(VO_hurt[Random.Range(0, VO_hurt.Length)]);

            hitPoints = Mathf.Max(hitPoints - Dmg_MeleeSlash, 0);

            // Knockback points from the hitbox toward the player and is applied at the hitbox's
            // position, which can also add spin.
            Vector3 force = transform.position - other.transform.position;
            rb.AddForceAtPosition(force.normalized * meleeHit_HitForce,
                           other.transform.position);


            audSrc.PlayOneShot(meleeHitHurt[Random.Range(0, meleeHitHurt.Length)]);
        }
    }





    #endregion




    //////////////////
    //  ENERGY, FX  //
    //////////////////

    #region EXTRA_COMBAT_ABILITIES


    public void Jetboost()
    {

        // Thrust works only while airborne with a jump button held; when grounded it is always
        // off.
        if (!isGrounded)
            if (inputDevice.Action4.IsPressed ||
                inputDevice.LeftStickButton.IsPressed && useThumbstickButtons ||
                inputDevice.LeftBumper.IsPressed ||
                Input.GetKey(KeyCode.Space))
            {
                // Boosting needs more than 10 energy (EnergyThreshold_Low × 100) and stops in
                // mid-air once energy drops to that level.
                if (Energy > EnergyThreshold_Low * 100)
                {
                    jetBoosting = true;
                }
                else
                {
                    jetBoosting = false;
                }
            }
            else
            {
                jetBoosting = false;
            }
        else
        {
            jetBoosting = false;
        }



        if (jetBoosting)
        {
            // Uses the same 1/fixedDeltaTime × timeScale factor as ApplyGravity, so it stays 50 at
            // any time scale.
            rb.AddRelativeForce(0, jetboostForce * (1 / Time.fixedDeltaTime) * Time.timeScale, 0);

            // At normal speed this drains 12 × 0.02 = 0.24 per step, or 12 per second of game time.
            Energy -= EnergyConsumptionRate_JetBoost * Time.fixedDeltaTime;


            // Volume and particle rate change once per physics step: from 0 the rate goes 8, 16,
            // 24, 30, and the volume reaches 0.7 after 12 steps.
            audSrc_Jetpack.volume = Mathf.Min(audSrc_Jetpack.volume + 0.06f, 0.7f);

            jetParticles_Rate = Mathf.Min(jetParticles_Rate + 8, 30f);
            jetpack_emissionModule.rateOverTime = jetParticles_Rate;
        }
        else
        {
            audSrc_Jetpack.volume = Mathf.Max(audSrc_Jetpack.volume - 0.04f, 0f);

            jetParticles_Rate = Mathf.Max(jetParticles_Rate - 8f, 0);
            jetpack_emissionModule.rateOverTime = jetParticles_Rate;
        }

    }


    private void EnergyConsumption()
    {
        if (bulletTimeActive)
        {
            // The drain uses scaled time, so at a 0.25 time scale the 12 per second costs 3 per
            // real second.
            Energy -= EnergyConsumptionRate_SlowMo * Time.deltaTime;
        }
    }

    private void EnergyRecharge()
    {
        if (Energy < Energy_Max)
        {
            // Energy refills at 3 per game second even during slow motion or boosting, so slow
            // motion nets −9 per game second; it is capped at 100.
            Energy = Mathf.Min(Energy + (EnergyRechargeRate * Time.deltaTime), 100);
        }
    }

    private void EnergyBarUpdate()
    {
        // The bar runs from 0 to 1 as energy out of 100, and the color thresholds compare against
        // that value: 50 energy gives 0.5, the medium color.
        EnergyBar.value = Energy / 100.0f;

        if (EnergyBar.value < EnergyThreshold_Low)
            EnergyBar_Fill.color = EnergyBarColor_Low;
        else
        if (EnergyBar.value < EnergyThreshold_High)
            EnergyBar_Fill.color = EnergyBarColor_Med;
        else
            EnergyBar_Fill.color = EnergyBarColor_High;
    }

    private void CheckSlowMoButton()
    {
        // Any of these inputs toggles slow motion; as in Jump, the thumbstick setting gates only
        // RightStickButton.
        if (Input.GetButtonDown("SlowMo") ||inputDevice.Action3.WasPressed || inputDevice.RightStickButton.WasPressed && useThumbstickButtons || inputDevice.RightBumper.WasPressed)
        {
            if (!bulletTimeActive)
                EnableBulletTime();
            else
            if (bulletTimeActive)
                DisableBulletTime();
        }

    }

    private void EnableBulletTime()
    {
        // Slow motion is refused silently at 10 energy or less. The flag is set before the
        // coroutine starts because the coroutine reads it to choose its target.
        if (Energy > EnergyThreshold_Low * 100)
        {
            bulletTimeActive = true;

            // Stopping by name first keeps only one ramp running; the new ramp starts from the
            // current time scale and weight, even if the last ramp was only halfway done.
            StopCoroutine("ToggleBulletTime");
            StartCoroutine("ToggleBulletTime");
            GetComponent<AudioSource>().PlayOneShot(slowMo_On);
        }
        
    }

    private void CheckForEmptyEnergy()
    {
        // Slow motion ends by itself once energy falls below 0.03.
        if (Energy < 0.03 && bulletTimeActive)
            DisableBulletTime();
    }

    private void DisableBulletTime()
    {
        // There is no energy or state check here, so the off sound plays every time, including
        // from Die.
        bulletTimeActive = false;

        StopCoroutine("ToggleBulletTime");
        StartCoroutine("ToggleBulletTime");
        GetComponent<AudioSource>().PlayOneShot(slowMo_Off);
    }


    // Scaling the timescale from timeScale coroutine
    IEnumerator ToggleBulletTime()
    {
        float t = 0f;

        float targetTimeScale = bulletTimeActive ? slowMoTimeScale : 1f;
        float startScale = Time.timeScale;

        slowmo_TargetValue = bulletTimeActive ? slowmo_Weight_On : slowmo_Weight_Off;
        slowmo_StartValue = ppVol_SlowMo.weight;

        // Real time is used because Time.deltaTime shrinks with the time scale; this way the ramp
        // always lasts bulletTimeTransitionLength real seconds, 0.3 by default.
        float lastTick = Time.realtimeSinceStartup;

        while (t <= 1f)
        {
            // At 60 fps each frame adds about 0.0167 / 0.3 ≈ 0.056, so about 18 frames pass before
            // t exceeds 1. Mathf.Lerp clamps t, so the last step lands exactly on the target.
            t += (Time.realtimeSinceStartup - lastTick) * (1 / bulletTimeTransitionLength);


            lastTick = Time.realtimeSinceStartup;

            // Both ends are held within 0 to 100, the range Unity allows for timeScale.
            Time.timeScale = Mathf.Lerp(
            Mathf.Min(100, (Mathf.Max(startScale, 0))),

            Mathf.Min(100, (Mathf.Max(targetTimeScale, 0))),

            t);

            // Post Processing effect for slowMo - "bulletTime"
            ppVol_SlowMo.weight = Mathf.Lerp(slowmo_StartValue, slowmo_TargetValue, t);
           
            // Physics steps shrink with the time scale (0.02 × 0.25 = 0.005), so there are still
            // 50 steps per real second during slow motion.
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }

    }
    #endregion

}
